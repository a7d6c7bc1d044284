/*
 * Wraps one Camera so that controllers work through a small surface: read and set position,
 * forward and field of view, and read right and up. CustomAttributes starts empty and is the place
 * where values shared by the cameras on this agent are kept.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// The camera that controllers move. CustomAttributes holds values that the cameras on one
    /// agent share, such as "Sync_Distance".
    /// </summary>
    public class CameraAgent
    {
        private readonly Camera mCamera;

        public CameraAgent(Camera camera)
        {
            mCamera = camera;
            CustomAttributes = new Dictionary<string, object>();
        }

        /// <summary>
        /// The dictionary itself never changes after construction. CameraUtility reads entries by
        /// exact key and converts them with Convert.ToSingle, so a value that can't convert throws
        /// there.
        /// </summary>
        public Dictionary<string, object> CustomAttributes { get; private set; }

        public Vector3 Position
        {
            get { return mCamera.transform.position; }
            set { mCamera.transform.position = value; }
        }

        public Vector3 Forward
        {
            get { return mCamera.transform.forward; }
            set { mCamera.transform.forward = value; }
        }

        public Vector3 Right
        {
            get { return mCamera.transform.right; }
        }

        public Vector3 Up
        {
            get { return mCamera.transform.up; }
        }

        public float FieldOfView
        {
            get { return mCamera.fieldOfView; }
            set { mCamera.fieldOfView = value; }
        }
    }
}
