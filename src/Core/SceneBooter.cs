/*
 * Waits one frame, then sends a single "Go" message to the serialized root object and does nothing
 * after that. The first Update moves LIMBO to IDLE, IDLE sends the message once _root is set and
 * switches to BOOTING, and BOOTING is a no-op on every later frame.
 */
using UnityEngine;
using Ixrito;
using Ixrito.Core;

namespace Ixrito.Core
{
    public class SceneBooter : MonoBehaviour
    {
        private enum STATE
        {
            LIMBO,
            IDLE,
            BOOTING
        }

        [SerializeField]
        private GameObject      _root;

        private STATE           _state = STATE.LIMBO;

        
        void Update()
        {
            switch(_state)
            {
                case STATE.LIMBO:
                    {
                        _state = STATE.IDLE;
                    }
                    break;

                case STATE.IDLE:
                    {
                        // While _root is null the booter stays in IDLE and checks again on every
                        // frame.
                        if (_root != null)
                        { 
                            // Allows more than 1 programmer to work on multiple cores
                            // Implementation is bootstrap to root for all cores
                            _root.SendMessage("Go");

                            _state = STATE.BOOTING;
                        }
                    }
                    break;

                case STATE.BOOTING:
                    {
                    }
                    break;
            }
        }
    }
}
