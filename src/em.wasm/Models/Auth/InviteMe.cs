/*
 * Request body holding a contact, hostname and reCAPTCHA token for an invitation.
 */
namespace em.wasm.Models.Auth
{
    public class InviteMe
    {
        public string Contact { get; set; }
        public string Hostname { get; set; }
        public string RecaptchaToken { get; set; }
    }
}
