namespace Cyrivan.CameraSystemNs
{
    public static class CameraUtility
    {
        /// <summary>
        /// The first argument that is a T, else null.
        /// </summary>
        public static T FilterArgument<T>(object[] args) where T : class
        {
            if (args == null)
                return null;
            foreach (object arg in args)
            {
                T result = arg as T;
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// One spring-damper step from current toward target: m is mass, b damping, k stiffness.
        /// </summary>
        public static float CameraAngleSmoothing(float current, float target, float velocity, float m, float b, float k)
        {
            return current + (target - current) * k / (1f + m + b * velocity);
        }

        /// <summary>
        /// Wraps the angle into (-360, 360), keeping its sign.
        /// </summary>
        public static float SafeAngle2(float angle)
        {
            return angle % 360f;
        }

        public static bool IsContainCustomAttribute(CameraAgent agent, string key)
        {
            return agent.CustomAttributes.ContainsKey(key);
        }

        public static float GetCustomAttributeFloatValue(CameraAgent agent, string key)
        {
            return System.Convert.ToSingle(agent.CustomAttributes[key]);
        }
    }
}
