/*
 * Registration request with credentials, name fields, consent flags, an int platform, promo code
 * and country code. It only holds values and does no validation, such as comparing Password with
 * ConfirmPassword.
 */
namespace Belnolin.Core.Shared.ApiRequests;

public class RegisterModel
{
    public string Email { get; set; }
    
    public string Password { get; set; }
    
    public string ConfirmPassword { get; set; }
    
    public string FirstName { get; set; }
    
    public string LastName { get; set; }
    
    public string NickName { get; set; }
       
    public bool TermsAccepted { get; set; }
    
    public bool NewsLetterAccepted { get; set; }
    
    public int Platform { get; set; }

    public string PromoCode { get; set; }

    public string CountryIsoCode { get; set; }
}
