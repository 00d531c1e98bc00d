
/*
 * Declares a callback for handing a DomainWithSelection to a parent, plus an enumeration of
 * settings view kinds.
 */
namespace ObvaTec.Common.ViewModels
{
    public interface IDomainWithSelectionParent
    {
        void OnDomainSelected(DomainWithSelection domainWithSelection);
    }

    /// <summary>
    /// With no explicit values, the members take the integers zero through four in declaration
    /// order.
    /// </summary>
    public enum SETTINGS_VIEWTYPE
    {
        CALENDAR_SETTING,
        MESSAGE_SETTING,
        DECISIONTREE_SETTING,
        BLUETOOTH_SETTING,
        SYNC_SETTING
    }
}
