using System;

namespace Wasabimole.InspectorNavigator
{
    // Types of objects to monitor and navigate
    [Serializable]
    public enum ObjectType
    {
        /// <summary>
        /// None comes first, so it is the default value.
        /// </summary>
        None,
        Asset, 
        Instance,
        Folder,
        Scene,
        ProjectSettings,
        TextAssets,
        InspectorBreadcrumbs,
        AssetStoreAssetInspector
    }
}
