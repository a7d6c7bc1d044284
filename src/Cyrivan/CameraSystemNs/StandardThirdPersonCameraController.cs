/*
 * Orbits the camera around a focus target at a fixed or agent-synchronised distance, steering yaw
 * and pitch from mouse deltas. Activation resets the angle state and may accept a starting
 * direction. Each active update derives a cached base direction if none is set, accumulates target
 * angles from input and smooths them with CameraAngleSmoothing. It then clamps pitch and writes
 * position, forward and field of view to the agent. Pushing onto the stack freezes updates until
 * popped, and a redirection iterator can swing the camera behind the target, after which the angle
 * state is reset so the next update starts from the new position.
 */
namespace Cyrivan.CameraSystemNs
{
    public class StandardThirdPersonCameraController : BaseMouseInputCameraController
    {
        [System.Serializable]
        public class SensitivitySetting
        {
            [UnityEngine.HeaderAttribute("[横向轴]质量(辅助参数)")]
            [UnityEngine.RangeAttribute(0f, 5f)]
            public float headSensitivityM;

            [UnityEngine.HeaderAttribute("[纵向轴]质量(辅助参数)")]
            [UnityEngine.RangeAttribute(0f, 5f)]
            public float pitchSensitivityM;

            [UnityEngine.HeaderAttribute("[横向轴]阻尼器(辅助参数)")]
            [UnityEngine.RangeAttribute(0f, 1f)]
            public float headSensitivityB = 0.1f;

            [UnityEngine.HeaderAttribute("[横向轴]弹簧刚度系数(主要参数)")]
            [UnityEngine.RangeAttribute(0f, 1f)]
            public float headSensitivityK = 0.5f;

            [UnityEngine.HeaderAttribute("[纵向轴]阻尼器(辅助参数)")]
            [UnityEngine.RangeAttribute(0f, 1f)]
            public float pitchSensitivityB = 1f;

            [UnityEngine.HeaderAttribute("[纵向轴]弹簧刚度系数(主要参数)")]
            [UnityEngine.RangeAttribute(0f, 1f)]
            public float pitchSensitivityK = 1f;
        }

        public StandardThirdPersonCameraController.SensitivitySetting sensitivitySetting;

        public float mouseDeltaXAcce = 50f;

        public float mouseDeltaYAcce = 15f;

        public float distance = 8f;

        public float fieldOfView = 45f;

        public UnityEngine.Vector2 headClamp = new UnityEngine.Vector2(-360f, 360f);

        public UnityEngine.Vector2 pitchClamp = new UnityEngine.Vector2(-30f, 30f);

        public float scrollDeltaLimit = 20f;

        [UnityEngine.TooltipAttribute("正常偏移值,作用于角色身高偏移")]
        public UnityEngine.Vector3 offset = new UnityEngine.Vector3(0f, 1.5f, 0f);

        [UnityEngine.TooltipAttribute("后偏移,做越肩相机或类似相机用")]
        public UnityEngine.Vector3 afterOffset = new UnityEngine.Vector3(0f, 0f, 0f);

        public bool soloDistance;

        public bool isDebug;

        private float mDebug_Distance;

        protected float mLastLastHeadAngle;

        protected float mLastHeadAngle;

        protected float mLastLastPitchAngle;

        protected float mLastPitchAngle;

        protected float mCurrentHeadAngle;

        protected float mCurrentPitchAngle;

        protected float mHeadAngle;

        protected float mPitchAngle;

        protected bool mIsFreeze;

        protected bool mIsRedirectionFreeze;

        /// <summary>
        /// Direction from focus to camera at zero head and pitch offsets; null makes the next
        /// update derive it from the agent's current position.
        /// </summary>
        protected UnityEngine.Vector3? mCacheDir;

        public override string Name
        {
            get
            {
                return "StandardThirdPersonCamera";
            }
        }

        protected override object GetHandler()
        {
            return this;
        }

        protected override void Init()
        {
            base.Init();
            this.mIsFreeze = false;
            this.mIsRedirectionFreeze = false;
            this.mDebug_Distance.GetHashCode();
        }

        protected override void OnActiveEnter(object[] args)
        {
            base.OnActiveEnter(args);
            CameraSpecifiedDirectionArg cameraSpecifiedDirectionArg = CameraUtility.FilterArgument<CameraSpecifiedDirectionArg>(args);
            this.mLastHeadAngle = 0f;
            this.mLastPitchAngle = 0f;
            this.mCurrentHeadAngle = 0f;
            this.mCurrentPitchAngle = 0f;
            this.mHeadAngle = 0f;
            this.mPitchAngle = 0f;
            this.mCacheDir = ((cameraSpecifiedDirectionArg == null) ? null : cameraSpecifiedDirectionArg.Direction);
            // A specified direction already at or past the pitch bounds is discarded, so the first
            // update falls back to the camera's current position.
            if (this.mCacheDir != null && this.IsPitchLimited(this.mCacheDir.Value, 0f, this.pitchClamp.x, this.pitchClamp.y))
            {
                this.mCacheDir = null;
            }
        }

        protected override void OnCameraActiveUpdate(CameraAgent cameraAgent)
        {
            base.OnCameraActiveUpdate(cameraAgent);
            // The base call runs first, so the null-focus warning is still logged while frozen.
            if (this.mIsFreeze)
            {
                return;
            }
            // A zero delta, as under a zero time scale, leaves the camera untouched.
            if (UnityEngine.Time.deltaTime <= 0f)
            {
                return;
            }
            // The redirection step must precede the freeze check because the iterator sets
            // mIsRedirectionFreeze on its first step and clears it when done.
            base.CameraRedirectionUpdate(cameraAgent);
            if (this.mIsRedirectionFreeze)
            {
                return;
            }
            // Input is doubled, ignored while the manager is blending, then clamped: a raw DeltaH
            // of 15 becomes 30 and, with the default limit of 20, ends at 20. Vertical input is
            // negated.
            float deltaH = (!CameraManager.Instance.IsBlending) ? (this.mInputSource.DeltaH * 2f) : 0f;
            float deltaV = (!CameraManager.Instance.IsBlending) ? (-this.mInputSource.DeltaV * 2f) : 0f;
            deltaH = UnityEngine.Mathf.Clamp(deltaH, -this.scrollDeltaLimit, this.scrollDeltaLimit);
            deltaV = UnityEngine.Mathf.Clamp(deltaV, -this.scrollDeltaLimit, this.scrollDeltaLimit);
            UnityEngine.Vector3 focusPosition = this.mFocusTargetTransform.position + this.offset;
            float finalDistance = this.GetFinalDistance(cameraAgent);
            this.mDebug_Distance = finalDistance;
            if (this.mCacheDir == null)
            {
                // A camera sitting exactly on the focus point yields a zero direction here.
                UnityEngine.Vector3 cameraOffset = cameraAgent.Position - focusPosition;
                cameraOffset = cameraOffset.normalized * finalDistance;
                this.mCacheDir = cameraOffset.normalized;
                if (this.IsPitchLimited(this.mCacheDir.Value, 0f, this.pitchClamp.x, this.pitchClamp.y))
                {
                    if (this.isDebug)
                    {
                        UnityEngine.Debug.DrawRay(this.mFocusTargetTransform.position, this.mCacheDir.Value, UnityEngine.Color.red, 1f);
                    }
                    // Flattening onto the plane normal to gravity removes the elevation, so a
                    // camera starting outside pitchClamp begins level instead.
                    this.mCacheDir = UnityEngine.Vector3.ProjectOnPlane(this.mCacheDir.Value, UnityEngine.Physics.gravity.normalized).normalized;
                    if (this.isDebug)
                    {
                        UnityEngine.Debug.DrawRay(this.mFocusTargetTransform.position, this.mCacheDir.Value, UnityEngine.Color.green, 1f);
                    }
                }
            }
            // Gains scale with frame time: 50 times a 0.02 s smooth delta gives 1, so a clamped
            // delta of 20 adds 20 degrees to the head target that frame.
            float headGain = this.mouseDeltaXAcce * UnityEngine.Time.smoothDeltaTime;
            float pitchGain = this.mouseDeltaYAcce * UnityEngine.Time.smoothDeltaTime;
            this.mHeadAngle += deltaH * headGain;
            // After a reset the last angle is zero, so it is reseeded from the current smoothed
            // angle before the history shifts.
            this.mLastHeadAngle = (UnityEngine.Mathf.Approximately(this.mLastHeadAngle, 0f) ? this.mCurrentHeadAngle : this.mLastHeadAngle);
            // The third argument is the change in the smoothed head angle over the previous frame,
            // scaled by 0.01; pitch uses 0.001 instead.
            this.mCurrentHeadAngle = CameraUtility.CameraAngleSmoothing(this.mCurrentHeadAngle, this.mHeadAngle, UnityEngine.Mathf.Abs((this.mCurrentHeadAngle - this.mLastLastHeadAngle) * 0.01f), this.sensitivitySetting.headSensitivityM, this.sensitivitySetting.headSensitivityB, this.sensitivitySetting.headSensitivityK);
            this.mLastLastHeadAngle = this.mLastHeadAngle;
            this.mLastHeadAngle = this.mCurrentHeadAngle;
            this.mHeadAngle = CameraUtility.SafeAngle2(this.mHeadAngle);
            float nextPitchAngle = this.mPitchAngle + deltaV * pitchGain;
            // A step reaching the pitch bounds is not stored in mPitchAngle, yet smoothing still
            // targets nextPitchAngle; PitchLimit below clamps the smoothed angle back into
            // pitchClamp.
            if (!this.IsPitchLimited(this.mCacheDir.Value, nextPitchAngle, this.pitchClamp.x, this.pitchClamp.y))
            {
                this.mPitchAngle = nextPitchAngle;
            }
            this.mLastPitchAngle = (UnityEngine.Mathf.Approximately(this.mLastPitchAngle, 0f) ? this.mCurrentPitchAngle : this.mLastPitchAngle);
            this.mCurrentPitchAngle = CameraUtility.CameraAngleSmoothing(this.mCurrentPitchAngle, nextPitchAngle, UnityEngine.Mathf.Abs((this.mCurrentPitchAngle - this.mLastLastPitchAngle) * 0.001f), this.sensitivitySetting.pitchSensitivityM, this.sensitivitySetting.pitchSensitivityB, this.sensitivitySetting.pitchSensitivityK);
            this.mLastLastPitchAngle = this.mLastPitchAngle;
            this.mLastPitchAngle = this.mCurrentPitchAngle;
            // Pitch is applied first within the cached direction's vertical plane, then the head
            // angle rotates that result about the up axis opposite gravity.
            UnityEngine.Vector3 pitchDir = this.PitchLimit(this.mCacheDir.Value, this.mCurrentPitchAngle, this.pitchClamp.x, this.pitchClamp.y);
            UnityEngine.Vector3 up = -UnityEngine.Physics.gravity.normalized;
            UnityEngine.Quaternion headRotation = UnityEngine.Quaternion.AngleAxis(this.mCurrentHeadAngle, up);
            UnityEngine.Vector3 cameraDir = headRotation * pitchDir;
            cameraAgent.Position = focusPosition + cameraDir * finalDistance;
            cameraAgent.FieldOfView = this.fieldOfView;
            // A vertical cached direction makes PitchLimit return a zero vector; the agent's
            // forward is then left as it was.
            if (cameraDir != UnityEngine.Vector3.zero)
            {
                cameraAgent.Forward = -cameraDir;
            }
            // afterOffset is applied along the camera's own axes, after its forward has been set.
            cameraAgent.Position += cameraAgent.Right * this.afterOffset.x + cameraAgent.Forward * this.afterOffset.z + cameraAgent.Up * this.afterOffset.y;
        }

        protected override void OnPause(bool isPause)
        {
            // Resuming, not pausing, clears the angle state and cached direction, so the camera
            // restarts from wherever the agent sits.
            if (!isPause)
            {
                this.mCurrentHeadAngle = 0f;
                this.mCurrentPitchAngle = 0f;
                this.mLastHeadAngle = 0f;
                this.mLastPitchAngle = 0f;
                this.mHeadAngle = 0f;
                this.mPitchAngle = 0f;
                this.mCacheDir = null;
            }
        }

        protected override void OnPushToStack(object[] args)
        {
            // While pushed, updates return early and the agent keeps its last pose.
            this.mIsFreeze = true;
        }

        protected override void OnPopFromStack(object[] args)
        {
            this.mIsFreeze = false;
        }

        protected override System.Collections.IEnumerator ExecuteMouseInputCameraRedirection()
        {
            this.mIsRedirectionFreeze = true;
            while (true)
            {
                // Each step eases the direction toward behind the target, pitch-clamped; a factor
                // of 10 times a 0.02 s delta is 0.2, covering a fifth of the remaining gap per
                // frame.
                UnityEngine.Vector3 focusPosition = this.mFocusTargetTransform.position + this.offset;
                UnityEngine.Vector3 dir = (this.mCameraRedirectionAgent.Position - focusPosition).normalized;
                UnityEngine.Vector3 expectDir = -this.mFocusTargetTransform.forward;
                expectDir = this.PitchLimit(expectDir, 0f, this.pitchClamp.x, this.pitchClamp.y);
                dir = UnityEngine.Vector3.Lerp(dir, expectDir, UnityEngine.Time.smoothDeltaTime * 10f);
                float finalDistance = this.GetFinalDistance(this.mCameraRedirectionAgent);
                // Here afterOffset is added in world axes, unlike the camera-relative shift in the
                // regular update.
                this.mCameraRedirectionAgent.Position = focusPosition + dir * finalDistance + this.afterOffset;
                // Stops once within 1 degree; the pose written in that step is kept.
                if (UnityEngine.Vector3.Angle(expectDir, dir) < 1f)
                {
                    break;
                }
                yield return null;
            }
            this.mIsRedirectionFreeze = false;
            this.mCurrentHeadAngle = 0f;
            this.mCurrentPitchAngle = 0f;
            this.mLastHeadAngle = 0f;
            this.mLastPitchAngle = 0f;
            this.mHeadAngle = 0f;
            this.mPitchAngle = 0f;
            // Clearing mCacheDir makes the next regular update derive its base direction from the
            // redirected position rather than the old one.
            this.mCacheDir = null;
            // The break, resets and this yield all happen in one MoveNext that returns true, so
            // the regular update continues that same frame; the next call returns false and the
            // enumerator is cleared.
            yield return null;
            yield break;
        }

        private float GetFinalDistance(CameraAgent cameraAgent)
        {
            // An agent carrying a Sync_Distance attribute sets the distance unless soloDistance
            // forces this controller's own distance.
            if (CameraUtility.IsContainCustomAttribute(cameraAgent, "Sync_Distance") && !this.soloDistance)
            {
                return CameraUtility.GetCustomAttributeFloatValue(cameraAgent, "Sync_Distance");
            }
            return this.distance;
        }
    }
}
