/*
 * A named image whose content is kept as Base64 text, with no JSON names mapped.
 */
using ObvaTec.Common.Services.Repository;

namespace ObvaTec.Common.Model
{
    public class UserDefinedImage : ICSVTable
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Base64Image { get; set; }
    }
}
