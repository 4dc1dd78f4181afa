using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SeldaDex.Services;
using SeldaDex.StreamAssetsManagement;
using UnityEngine;

namespace SeldaDex.Assets
{
    /// <summary>
    /// Loads assets by ResourceURI: Build_in from Resources, Asset_Bundle from the loaded bundle
    /// that the asset map names for the asset.
    /// </summary>
    public class AssetService
    {
        private Dictionary<string, string> assetMapping;
        private readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// Reads the asset map "&lt;name&gt;.json" from streaming assets: asset name → bundle file name.
        /// </summary>
        public void LoadAssetMappingInfoSync(string name)
        {
            assetMapping = JsonConvert.DeserializeObject<Dictionary<string, string>>(BetterStreamingAssets.ReadAllText(name + ".json"));
        }

        /// <summary>
        /// Loads the bundle manifest file at path; the one bundle has no dependencies, so
        /// nothing is kept from it.
        /// </summary>
        public void LoadManifestLocal(string path)
        {
            AssetBundle.LoadFromFile(path);
        }

        /// <summary>
        /// Loads the bundle file at path; the asset map refers to it by its file name.
        /// </summary>
        public void LoadBundleLocal(string path)
        {
            bundles[Path.GetFileName(path)] = AssetBundle.LoadFromFile(path);
        }

        /// <summary>
        /// The asset at uri: a Resources path for Build_in, an asset of its mapped bundle for
        /// Asset_Bundle.
        /// </summary>
        public T LoadAsset<T>(ResourceURI uri) where T : Object
        {
            if (uri.resType == ResourceType.Build_in)
            {
                return Resources.Load<T>(uri.resPath);
            }
            return bundles[assetMapping[uri.resPath]].LoadAsset<T>(uri.resPath);
        }
    }
}
