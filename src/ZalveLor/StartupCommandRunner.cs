/*
 * In the editor only, runs each configured command in array order through the VirtualScriptManager
 * every time the component is enabled. If no manager was found, nothing runs.
 */
using UnityEngine;

namespace ZalveLor
{
    public class StartupCommandRunner : BaseBehaviour
    {
        public string[] commandsToExecute;
        private VirtualScriptManager _vs;

        private void Awake()
        {
            _vs = FindObjectOfType<VirtualScriptManager>();
        }

        private void OnEnable()
        {
            if (Application.isEditor)
            {
                if(_vs == null) 
                    return;
                foreach (var t in commandsToExecute)
                {
                    _vs.ParseCommand(t);
                }
            }
        }
    }
}
