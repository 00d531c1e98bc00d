/*
 * Defines two read-write string properties, a comment and a target user id, for auto-form models.
 */
namespace ObvaTec.Common.Utils.AutoForm
{
    public interface IAutoFormModel
    {
        string Comment { get; set; }

        string FormTargetUserId { get; set; }     
    }
}
