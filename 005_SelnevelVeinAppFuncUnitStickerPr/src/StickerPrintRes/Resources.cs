namespace Selnevel.VeinApp.FuncUnit.StickerPrint.StickerPrintRes
{
    /// <summary>
    /// The unit's second resource set, handed to the host's edit view. The unit itself reads no
    /// name from it.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources()
        {
        }

        /// <summary>
        /// The cached ResourceManager of this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Selnevel.VeinApp.FuncUnit.StickerPrint.StickerPrintRes.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
