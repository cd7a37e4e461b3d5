/*
 * Form model for creating or editing a configuration: GUID identifies the record, HRID is shown as
 * Name and may not be empty, and DESCRIPTION is optional.
 */
using System.ComponentModel.DataAnnotations;

namespace Melnotro.DxpAppServer.TC2.UI.ViewModel
{
    public class ConfigurationCreateEditViewModel
    {
        public string GUID { get; set; }

        [Display(Name = "Name")]
        [Required(AllowEmptyStrings = false, ErrorMessage = "Name is required")]
        public string HRID { get; set; }

        [Display(Name = "Description")]
        public string DESCRIPTION { get; set; }
    }
}
