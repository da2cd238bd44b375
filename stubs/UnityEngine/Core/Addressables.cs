// Stand-in for Unity's Addressables: loads and instantiates assets by key from the in-memory registry, completing at once.
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private sealed class Locator : IResourceLocator
        {
        }

        public static AsyncOperationHandle<IResourceLocator> InitializeAsync() => new AsyncOperationHandle<IResourceLocator>(new Locator());

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            Object asset = Resources.Find(key?.ToString());
            // A missing key logs an error here and still gives a completed handle with a default
            // Result, where Unity's handle fails.
            if (asset == null)
            {
                Debug.LogError("Addressables: no asset registered under key '" + key + "'");
            }
            return new AsyncOperationHandle<TObject>(asset is TObject t ? t : default);
        }

        /// <summary>
        /// trackHandle is ignored in this stub.
        /// </summary>
        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false, bool trackHandle = true)
        {
            GameObject prefab = LoadAssetAsync<GameObject>(key).Result;
            GameObject clone = null;
            if (prefab != null)
            {
                clone = instantiateInWorldSpace && parent != null
                    ? Object.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation, parent)
                    : Object.Instantiate(prefab, parent);
            }
            return new AsyncOperationHandle<GameObject>(clone);
        }
    }
}
