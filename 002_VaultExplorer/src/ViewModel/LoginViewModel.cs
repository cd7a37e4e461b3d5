/*
 * The login form model. User name and password are required and may not be empty strings, and the
 * password is marked for password input. RememberMe is nullable, so a missing value binds to null.
 */
using System.ComponentModel.DataAnnotations;

namespace VaultExplorer.ViewModel
{
    public class LoginViewModel
    {
        [Display(Name = "USER NAME")]
        [Required(AllowEmptyStrings = false, ErrorMessage = "User Name is required")]
        [DataType(DataType.Text)]
        public string UserName { get; set; }

        [Display(Name = "PASSWORD")]
        [Required(AllowEmptyStrings = false, ErrorMessage = "Password is required")]
        [DataType(DataType.Password)]
        public string Password { get; set; }

        [Display(Name = "Remember me")]
        public bool? RememberMe { get; set; }
    }
}
