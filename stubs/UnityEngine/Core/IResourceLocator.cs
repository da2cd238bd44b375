// Stand-in for Unity's Addressables IResourceLocator (the result of Addressables.InitializeAsync).
namespace UnityEngine.AddressableAssets.ResourceLocators
{
    public interface IResourceLocator
    {
    }
}
