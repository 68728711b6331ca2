namespace Ixrito.Persistence
{
    /// <summary>
    /// Describes how an item is unlocked; Serializable so Unity fills the fields from the scene.
    /// </summary>
    [System.Serializable]
    public class ItemLock
    {
        public string ID;
        public bool UnlockedByDefault;
        public int BlockPrice;
    }
}
