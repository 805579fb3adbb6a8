// The project's embedded Office declarations carry [TypeIdentifier], which marks a type as a local copy
// to be unified with the real interop assembly; a compiler hides such types in a referenced assembly.
// This stand-in is that interop assembly, so inside its namespaces the name binds to these plain
// attributes instead, and the declarations are exported as ordinary types.
using System;

namespace Microsoft.Office.Interop.Excel
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Struct)]
    internal sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute() { }
        public TypeIdentifierAttribute(string scope, string identifier) { }
    }
}

namespace Microsoft.Office.Core
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Struct)]
    internal sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute() { }
        public TypeIdentifierAttribute(string scope, string identifier) { }
    }
}
