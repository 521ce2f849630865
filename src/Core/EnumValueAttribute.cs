/*
 * Defines an attribute for enum fields that carries a settable Description string; it has no other
 * behaviour.
 */
namespace Selvotia.Core {
    using System.ComponentModel;
using System;

    /// <summary>
    /// Attribute definition for defining description strings on enum fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumValueAttribute : System.Attribute {

        /// <summary>
        /// Stays unset until Description is assigned, usually through named-argument syntax on the
        /// attribute.
        /// </summary>
        private string _description;


        /// <summary>
        /// Default empty constructor.
        /// </summary>
        public EnumValueAttribute() {
            return;
        }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        public string Description {
            get {
                return (_description);
            }
            set {
                _description = value;
            }
        }
    }

}
