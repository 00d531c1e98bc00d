using System.Linq;
using ObvaTec.Common.Services;

namespace ObvaTec.Droid
{
    public static class ResourceExtensions
    {
        /// <summary>
        /// The local text of a string resource, looked up by the resource's name.
        /// </summary>
        public static string Local(this int stringResourceId)
        {
            return typeof(Resource.String).GetFields()
                .First(f => (int)f.GetValue(null) == stringResourceId).Name.Local();
        }
    }
}
