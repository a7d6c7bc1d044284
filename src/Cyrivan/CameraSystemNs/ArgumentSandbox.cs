using System.Collections.Generic;
using System.Reflection;

namespace Hont
{
    /// <summary>
    /// Keeps a snapshot of a target's public instance fields, what the inspector shows, and writes
    /// it back on Recovery. A later Record replaces it.
    /// </summary>
    public class ArgumentSandbox<T>
    {
        private readonly Dictionary<FieldInfo, object> mSnapshot = new Dictionary<FieldInfo, object>();

        public void Record(T target)
        {
            mSnapshot.Clear();
            foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                mSnapshot[field] = field.GetValue(target);
        }

        public void Recovery(T target)
        {
            foreach (KeyValuePair<FieldInfo, object> pair in mSnapshot)
                pair.Key.SetValue(target, pair.Value);
        }
    }
}
