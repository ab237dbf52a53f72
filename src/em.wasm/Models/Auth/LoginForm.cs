/*
 * Login form model: DataAnnotations require the username and password, while the company id,
 * language and reCAPTCHA token carry no attribute and pass validation empty.
 */
using System.ComponentModel.DataAnnotations;

namespace em.wasm.Models.Auth
{
    public class LoginForm
    {
        [Required(ErrorMessage = "Upišite korisničko ime.")]
        public string Username { get; set; }

        [Required(ErrorMessage = "Upišite lozinku.")]
        public string Password { get; set; }

        public string CompanyId { get; set; }
        public string Lang { get; set; }
        public string RecaptchaToken { get; set; }
    }
}
