/*
 * Base classes for camera controllers that a camera system drives through the ICameraController
 * and ICameraExtendable interfaces. Every interface member is implemented explicitly and forwards
 * to a protected virtual, so subclasses override the virtuals while outside callers go through the
 * interfaces. Activation reads a CameraFocusArg into the focus transform. The mouse-input layer
 * adds an input source and a redirection iterator: a redirection argument creates the iterator,
 * and the update steps it by hand. It also adds pitch helpers that measure and clamp elevation
 * against the plane perpendicular to gravity.
 */
using Hont;
using System.Collections;
using UnityEngine;
namespace Cyrivan.CameraSystemNs
{
    public abstract class BaseCameraController : MonoBehaviour, ICameraController, ICameraExtendable
    {
        public abstract string Name { get; }
        /// <summary>
        /// Set on activation from a CameraFocusArg and left unchanged when the arguments carry
        /// none; the base update only warns while it is null.
        /// </summary>
        protected Transform mFocusTargetTransform;
        protected Hont.ArgumentSandbox<object> mArgumentSandbox;

        /// <summary>
        /// Governs both the Record in Init and the Recovery in Dispose, so an override returning
        /// false skips the pair together.
        /// </summary>
        protected virtual bool RecordArgument
        {
            get { return true; }
        }

        protected virtual void Init()
        {
            // Each Init builds a fresh sandbox, replacing any earlier instance.
            mArgumentSandbox = new Hont.ArgumentSandbox<object>();
            if (RecordArgument)
                mArgumentSandbox.Record(this);
        }

        protected virtual void Dispose()
        {
            if (RecordArgument)
                mArgumentSandbox.Recovery(this);
        }

        protected virtual void OnCameraActiveUpdate(CameraAgent agent)
        {
            if (mFocusTargetTransform == null)
                Debug.LogWarning("Camera focus is null! " + GetType().Name);
        }

        protected virtual void OnActiveEnter(object[] args)
        {
            var focusArg = CameraUtility.FilterArgument<CameraFocusArg>(args);
            if (focusArg != null)
                mFocusTargetTransform = focusArg.FocusTransform;
        }

        protected virtual void OnActiveExit()
        {

        }

        protected virtual object GetHandler()
        {
            return null;
        }

        protected virtual void OnDrawGizmos()
        {

        }

        protected virtual void OnPause(bool isPause)
        {
        }

        protected virtual void OnPushToStack(object[] args)
        {
        }

        protected virtual void OnPopFromStack(object[] args)
        {
        }

        protected virtual void OnReceiveArguments(object[] args)
        {
        }

        /// <summary>
        /// Editor context-menu command; it does nothing until Init has created the sandbox.
        /// </summary>
        [ContextMenu("Apply Modify")]
        protected void ApplyModify()
        {
            if (mArgumentSandbox != null)
                mArgumentSandbox.Record(this);
        }

        object ICameraExtendable.GetHandler()
        {
            return GetHandler();
        }

        void ICameraExtendable.Init()
        {
            Init();
        }

        void ICameraExtendable.OnDrawGizmos()
        {
            OnDrawGizmos();
        }

        void ICameraExtendable.OnReceiveArguments(object[] args)
        {
            OnReceiveArguments(args);
        }

        void ICameraExtendable.Dispose()
        {
            Dispose();
        }

        void ICameraController.OnActiveEnter(object[] args)
        {
            OnActiveEnter(args);
        }

        void ICameraController.OnActiveExit()
        {
            OnActiveExit();
        }

        void ICameraController.OnActiveUpdate(CameraAgent agent)
        {
            OnCameraActiveUpdate(agent);
        }

        void ICameraExtendable.OnPause(bool isPause)
        {
            OnPause(isPause);
        }

        void ICameraController.OnPopFromStack(object[] args)
        {
            OnPopFromStack(args);
        }

        void ICameraController.OnPushToStack(object[] args)
        {
            OnPushToStack(args);
        }
    }


    public class BaseMouseInputCameraArg
    {
        public IMouseInputSource InputSource { get; set; }
    }

    public abstract class BaseMouseInputCameraController : BaseCameraController
    {
        /// <summary>
        /// Assigned by CameraRedirectionUpdate before each step, so the redirection iterator works
        /// on the agent passed in that frame.
        /// </summary>
        protected CameraAgent mCameraRedirectionAgent;
        protected IEnumerator mCameraRedirectionEnumerator;
        protected IMouseInputSource mInputSource;

        protected abstract IEnumerator ExecuteMouseInputCameraRedirection();

        protected override void OnActiveEnter(object[] args)
        {
            base.OnActiveEnter(args);
            var temp = CameraUtility.FilterArgument<BaseMouseInputCameraArg>(args);
            if (temp != null)
            {
                mInputSource = temp.InputSource;
            }
        }

        protected override void OnReceiveArguments(object[] args)
        {
            var arg = CameraUtility.FilterArgument<MouseInputCameraRedirectionArg>(args);
            if (arg != null)
                mCameraRedirectionEnumerator = ExecuteMouseInputCameraRedirection();
        }

        protected void CameraRedirectionUpdate(CameraAgent cameraAgent)
        {
            mCameraRedirectionAgent = cameraAgent;
            // One step per call; when MoveNext returns false the field is cleared, so later calls
            // do nothing until another redirection argument arrives.
            if (mCameraRedirectionEnumerator != null)
                if (!mCameraRedirectionEnumerator.MoveNext())
                    mCameraRedirectionEnumerator = null;
        }

        protected bool IsPitchLimited(Vector3 referenceForward, float relativePitchAngle, float minAngle, float maxAngle)
        {
            bool result = false;
            float finalPitchAngle = GetPitchAngle(referenceForward, relativePitchAngle);
            // The bounds themselves count as limited: with min -30 and max 30, a direction exactly
            // 30 degrees up returns true.
            if (finalPitchAngle <= minAngle || finalPitchAngle >= maxAngle)
            {
                result = true;
            }
            return result;
        }

        protected Vector3 PitchLimit(Vector3 referenceForward, float relativePitchAngle, float minAngle, float maxAngle)
        {
            Vector3 referenceUp = -Physics.gravity.normalized;
            // A purely vertical reference gives a zero vector here.
            Vector3 referenceHorizontal = Vector3.ProjectOnPlane(referenceForward, referenceUp).normalized;
            // rotateAxis is horizontal and perpendicular to the reference, so rotating the
            // horizontal vector about it changes only elevation; under Unity's left-handed
            // rotation a positive angle tilts it toward up, matching the sign GetPitchAngle gives.
            Vector3 rotateAxis = Vector3.Cross(referenceHorizontal, referenceUp).normalized;

            float finalPitchAngle = GetPitchAngle(referenceForward, relativePitchAngle);
            // Example: a reference 10 degrees up with relative pitch 25 gives 35, clamped to a
            // maximum of 30, so the result points 30 degrees above horizontal.
            finalPitchAngle = Mathf.Clamp(finalPitchAngle, minAngle, maxAngle);
            Quaternion rotation = Quaternion.AngleAxis(finalPitchAngle, rotateAxis);
            return (rotation * referenceHorizontal).normalized;
        }

        private float GetPitchAngle(Vector3 referenceForward, float relativePitch)
        {
            Vector3 referenceUp = -Physics.gravity.normalized;
            Vector3 referenceHorizontal = Vector3.ProjectOnPlane(referenceForward, referenceUp).normalized;
            Vector3 rotateAxis = Vector3.Cross(referenceHorizontal, referenceUp).normalized;
            // referenceHorizontal already lies in the plane normal to rotateAxis, so
            // defaultForward is the level direction and currentForward is the reference itself;
            // the angle between them is the elevation.
            Vector3 defaultForward = Vector3.ProjectOnPlane(referenceHorizontal, rotateAxis);
            Vector3 currentForward = Vector3.ProjectOnPlane(referenceForward, rotateAxis);
            // The sign tests world y rather than referenceUp. Example: forward (0, 0.5, 0.87)
            // against level (0, 0, 1) is 30 degrees apart, positive since 0.5 is greater than 0.
            int sign = defaultForward.y < currentForward.y ? 1 : -1;
            float pitch = Vector3.Angle(defaultForward, currentForward) * sign;
            return pitch + relativePitch;
        }
    }

    public class MouseInputCameraRedirectionArg
    {

    }

    public class CameraFocusArg
    {
        public Transform FocusTransform { get; set; }
    }

    public class CameraOriginTransformArg
    {
        public Vector3 Position { get; set; }
        public Quaternion Rotation { get; set; }
    }

    public class CameraSpecifiedDirectionArg
    {
        public Vector3 Direction { get; set; }
    }
}
