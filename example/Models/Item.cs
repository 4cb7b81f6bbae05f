using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Example.Models
{
    public class Item
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Name of the item.
        /// </summary>
        [Required]
        public string Name { get; set; }

        /// <summary>
        /// Kept out of the API documentation.
        /// </summary>
        [IgnoreDataMember]
        public string InternalNote { get; set; }
    }
}
