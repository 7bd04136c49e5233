using System;

namespace JetBrains.MelbeTra.Util
{
    /// <summary>
    /// Indicates that the value of a marked element could be <c>null</c> sometimes, so the check for <c>null</c> is necessary before its usage.
    /// </summary>
    /// <example><code>
    /// [Can be null]
    /// public object Test()
    /// {
    ///   return null;
    /// }
    /// 
    /// public void UseTest()
    /// {
    ///   var p = Test();
    ///   var s = p.ToString();             // Warning: Possible 'System.NullReferenceException'
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field |
        AttributeTargets.Parameter | AttributeTargets.Delegate)]
    public class NullableAttribute : Attribute { }

    /// <summary>
    /// Indicates that the value of a marked element can be never <c>null</c>.
    /// </summary>
    /// <example><code>
    /// [Can be null]
    /// public object Test()
    /// {
    ///   return null;
    /// }
    /// 
    /// [Must be not null]
    /// public object Test2()
    /// {
    ///   return null;      // Warning: Possible 'null' assignment
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field |
        AttributeTargets.Parameter | AttributeTargets.Delegate)]
    public class NotNullAttribute : Attribute { }

    /// <summary>
    /// Indicates that the marked method or accessor changes no state, so its result may be used or dropped freely.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class PureAttribute : Attribute { }
}
