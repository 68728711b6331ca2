/*
 * Contract for objects that receive both a regular update call and a fixed-step update call.
 */
using Ixrito.Core;
using UnityEngine;

namespace Ixrito.Core
{
    public interface IUpdateSlave
    {
        void SlaveUpdate();
        void SlaveFixedUpdate();
    }
}
