// discussion here: https://stackoverflow.com/questions/64749385/predefined-type-system-runtime-compilerservices-isexternalinit-is-not-defined
// throwaway class to make record classes work


#if NETSTANDARD2_1_OR_GREATER == false // this means it's Unity and not netstandard
namespace System.Runtime.CompilerServices
{
    class IsExternalInit
    {
    }
}
#endif
