// reCAPTCHA za LoginPage i InviteMePage: prikaže widget u kontejneru i javlja token komponenti.
function render_recaptcha(dotNetObj, selector, sitekey) {
    return grecaptcha.render(selector, {
        'sitekey': sitekey,
        'callback': function (response) { dotNetObj.invokeMethodAsync('CallbackOnSuccess', response); },
        'expired-callback': function () { dotNetObj.invokeMethodAsync('CallbackOnExpired'); }
    });
}

function resetCaptcha() {
    grecaptcha.reset();
    return "";
}
