// Stands in for Android.Runtime: GeneratedEnum, JniHandleOwnership, ResourceIdManager and JavaDictionary.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public static class ResourceIdManager
    {
        /// <summary>Resource ids are the constants in Resource.Designer.cs; there is nothing to update.</summary>
        public static void UpdateIdValues() { }
    }

    /// <summary>A Java map as .NET sees it; a missing key reads as null.</summary>
    public class JavaDictionary : Java.Lang.Object
    {
        readonly Dictionary<object, object> map = new Dictionary<object, object>();
        public object this[object key]
        {
            get => key != null && map.TryGetValue(key, out var v) ? v : null;
            set => map[key] = value;
        }
        public ICollection<object> Keys => map.Keys;
        public int Count => map.Count;
    }
}
