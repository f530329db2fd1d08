// Stand-in for the Spine engine plug-in's inspector attributes SpineAnimation, SpineSlot and SpineAttachment
// (plain: they only carry their settings), on the project's own SpineAttributeBase.
namespace Spine.Unity
{
    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
            this.includeNone = includeNone;
            this.fallbackToTextField = fallbackToTextField;
        }
    }

    public class SpineSlot : SpineAttributeBase
    {
        public SpineSlot(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
            this.includeNone = includeNone;
            this.fallbackToTextField = fallbackToTextField;
        }
    }

    public class SpineAttachment : SpineAttributeBase
    {
        /// <summary>Offer only the attachments of the skeleton's current skin.</summary>
        public bool currentSkinOnly;
        /// <summary>The field holding the slot name whose attachments are offered.</summary>
        public string slotField;

        public SpineAttachment(bool currentSkinOnly = true, string slotField = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false)
        {
            this.currentSkinOnly = currentSkinOnly;
            this.slotField = slotField;
            this.dataField = dataField;
            this.includeNone = includeNone;
            this.fallbackToTextField = fallbackToTextField;
        }
    }
}
