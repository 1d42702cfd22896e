// Stand-in for UnityEngine.PostProcessing (Unity Post-processing Stack v1): the camera behaviour holds its profile; nothing is drawn.

namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject
    {
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
