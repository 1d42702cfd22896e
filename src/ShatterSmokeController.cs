using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ShatterSmokeController : MonoBehaviour
{
    private ParticleSystem m_Ps;


    // Use this for initialization
    private void Start()
    {
        m_Ps = GetComponent<ParticleSystem>();
        m_Ps.Play();
    }


    // Update is called once per frame
    private void Update()
    {
        // Destroys only this component once the particles end; the GameObject stays.
        if(m_Ps.IsAlive() == false) {
            Destroy(this);
        }
    }
}
