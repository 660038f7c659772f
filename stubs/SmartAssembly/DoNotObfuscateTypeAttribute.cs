// Stand-in for the obfuscator's marker attribute SmartAssembly.Attributes.DoNotObfuscateTypeAttribute
// (RedGate SmartAssembly). The program is not obfuscated here, so the marker does nothing.
using System;

namespace SmartAssembly.Attributes
{
    // Marks a type whose name must survive obfuscation (DORVERIOSettings is XML-serialized by name).
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate, Inherited = false)]
    public sealed class DoNotObfuscateTypeAttribute : Attribute
    {
    }
}
