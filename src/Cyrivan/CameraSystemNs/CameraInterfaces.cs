/*
 * Declares the contract that CameraManager calls on each controller on push, pop and every frame.
 * It adds an optional extension that the manager calls for init, arguments, pause and dispose. It
 * also gives a mouse source that reads the Mouse X and Mouse Y axes each time it is asked.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    public interface ICameraController
    {
        /// <summary>
        /// args are exactly what Push was given; a controller picks what it needs by type with
        /// CameraUtility.FilterArgument.
        /// </summary>
        void OnActiveEnter(object[] args);
        void OnActiveExit();
        void OnActiveUpdate(CameraAgent agent);
        void OnPushToStack(object[] args);
        void OnPopFromStack(object[] args);
    }

    public interface ICameraExtendable
    {
        object GetHandler();
        void Init();
        void OnDrawGizmos();
        void OnReceiveArguments(object[] args);
        void Dispose();
        void OnPause(bool isPause);
    }

    /// <summary>
    /// This frame's horizontal and vertical mouse movement.
    /// </summary>
    public interface IMouseInputSource
    {
        float DeltaH { get; }
        float DeltaV { get; }
    }

    public class MouseInputSource : IMouseInputSource
    {
        public float DeltaH
        {
            get { return Input.GetAxis("Mouse X"); }
        }

        public float DeltaV
        {
            get { return Input.GetAxis("Mouse Y"); }
        }
    }
}
