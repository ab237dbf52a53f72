/*
 * Registration form model checked by DataAnnotations: first and last name, username, password,
 * company name and OIB are required, each with its own message shown to the user.
 */
using System.ComponentModel.DataAnnotations;

namespace em.wasm.Models.Auth
{
    public class RegisterForm
    {
        [Required(ErrorMessage = "Upišite ime.")]
        public string FirstName { get; set; }

        [Required(ErrorMessage = "Upišite prezime.")]
        public string LastName { get; set; }

        [Required(ErrorMessage = "Upišite korisničko ime.")]
        public string Username { get; set; }

        [Required(ErrorMessage = "Upišite lozinku.")]
        public string Password { get; set; }

        [Required(ErrorMessage = "Upišite naziv tvrtke.")]
        public string CompanyName { get; set; }

        [Required(ErrorMessage = "Upišite OIB tvrtke.")]
        public string CompanyOib { get; set; }

        /// <summary>
        /// These four have no attribute, so the country prefix, language, pending id and hostname
        /// pass validation even when null or empty.
        /// </summary>
        public string CompanyOibCountryPrefix { get; set; }
        public string Lang { get; set; }
        public string PendingId { get; set; }
        public string Hostname { get; set; }
    }
}
