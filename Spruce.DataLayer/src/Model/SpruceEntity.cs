using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Spruce.DataLayer.Model
{
    /// <summary>
    /// Base class for all entities
    /// </summary>
    public class SpruceEntity 
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }

        /// <summary>
        /// Date when the object has been modified
        /// </summary>
        public DateTime Modified { get; set; }

        /// <summary>
        /// Date when the object has been created
        /// </summary>
        public DateTime Created { get; set; }

        public SpruceEntity()
        {
        }
    }
}
