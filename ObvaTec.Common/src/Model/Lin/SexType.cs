/*
 * Sex values whose EnumMember attributes give the lowercase names male and female to serializers
 * that honour them.
 */
using System.Runtime.Serialization;

namespace ObvaTec.Common.Model.Lin
{
    public enum SexType
    {
        [EnumMember(Value = "male")]
        Male,
        [EnumMember(Value = "female")]
        Female
    };
}
