// Loads an asset by its Addressables key and waits for it.
using UnityEngine.AddressableAssets;

public static class AssetUtil
{
    public static T LoadAssetFromAddressables<T>(string key)
    {
        return Addressables.LoadAssetAsync<T>(key).WaitForCompletion();
    }
}
