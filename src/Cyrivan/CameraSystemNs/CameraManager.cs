/*
 * Keeps controllers in a list used as a stack and calls their hooks in a fixed order. Push calls
 * Init, then tells the old top it is covered, then adds the controller and calls its
 * OnActiveEnter. Pop calls OnActiveExit and Dispose, then removes the controller and tells the new
 * top it is uncovered. Both restart a position blend that reads Agent, so Agent must be set before
 * the first Push; GameEntry does that in Start. Each Update runs every controller bottom first,
 * then pulls the agent toward the blend start while the blend lasts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// A stack of camera controllers on one agent. Each updates every frame, bottom first; after a
    /// Push or Pop the agent blends from where it was to where the top controller puts it.
    /// </summary>
    public class CameraManager : UpdateDestroySingleton<CameraManager>
    {
        public float blendTime = 0.5f;

        private readonly List<ICameraController> mStack = new List<ICameraController>();
        /// <summary>
        /// MaxValue keeps IsBlending false until the first Push or Pop sets this to 0.
        /// </summary>
        private float mBlendElapsed = float.MaxValue;
        private Vector3 mBlendFrom;

        public CameraAgent Agent { get; set; }

        public bool IsBlending
        {
            get { return mBlendElapsed < blendTime; }
        }

        private ICameraController Top
        {
            get { return mStack.Count > 0 ? mStack[mStack.Count - 1] : null; }
        }

        public void Push(ICameraController controller, params object[] args)
        {
            ICameraExtendable extendable = controller as ICameraExtendable;
            if (extendable != null)
                extendable.Init();
            if (Top != null)
                Top.OnPushToStack(args);
            mStack.Add(controller);
            controller.OnActiveEnter(args);
            StartBlend();
        }

        public void Pop(params object[] args)
        {
            // The stack must not be empty here; Top is then null and OnActiveExit throws.
            ICameraController top = Top;
            top.OnActiveExit();
            ICameraExtendable extendable = top as ICameraExtendable;
            if (extendable != null)
                extendable.Dispose();
            mStack.RemoveAt(mStack.Count - 1);
            if (Top != null)
                Top.OnPopFromStack(args);
            StartBlend();
        }

        /// <summary>
        /// Only the top controller receives the arguments, and only if it is extendable; otherwise
        /// they are dropped.
        /// </summary>
        public void SendArguments(params object[] args)
        {
            ICameraExtendable extendable = Top as ICameraExtendable;
            if (extendable != null)
                extendable.OnReceiveArguments(args);
        }

        public void Pause(bool isPause)
        {
            foreach (ICameraController controller in mStack)
            {
                ICameraExtendable extendable = controller as ICameraExtendable;
                if (extendable != null)
                    extendable.OnPause(isPause);
            }
        }

        public object GetHandler()
        {
            ICameraExtendable extendable = Top as ICameraExtendable;
            return extendable != null ? extendable.GetHandler() : null;
        }

        protected override void Update()
        {
            // The loop runs over a copy, so a controller may Push or Pop inside OnActiveUpdate; a
            // controller popped that way still updates for the rest of this pass.
            foreach (ICameraController controller in mStack.ToArray())
                controller.OnActiveUpdate(Agent);
            if (IsBlending)
            {
                mBlendElapsed += Time.deltaTime;
                // The target is the position the controllers just set. At 1/60 s frames with
                // blendTime 0.5, t goes 1/30, 2/30 and so on, reaching 1 after about 30 frames,
                // when IsBlending turns false.
                Agent.Position = Vector3.Lerp(mBlendFrom, Agent.Position, mBlendElapsed / blendTime);
            }
        }

        protected override void Destroy()
        {
            // Disposes from the top down, the reverse of push order. OnActiveExit is not called
            // here.
            for (int i = mStack.Count - 1; i >= 0; i--)
            {
                ICameraExtendable extendable = mStack[i] as ICameraExtendable;
                if (extendable != null)
                    extendable.Dispose();
            }
            mStack.Clear();
        }

        private void StartBlend()
        {
            mBlendElapsed = 0f;
            mBlendFrom = Agent.Position;
        }
    }
}
