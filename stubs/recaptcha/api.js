// Stand-in for Google reCAPTCHA's api.js (served by stubs/ on /recaptcha/api.js): a "Nisam robot" checkbox
// whose tick hands the success callback a token; no challenge, no check with Google.
window.grecaptcha = {
    widgets: [],
    render: function (container, params) {
        var element = typeof container === 'string' ? document.getElementById(container) : container;
        var label = document.createElement('label');
        var box = document.createElement('input');
        box.type = 'checkbox';
        box.className = 'stub-recaptcha';
        box.onchange = function () {
            if (box.checked) {
                params.callback('stub-recaptcha-' + Date.now());
            } else if (params['expired-callback']) {
                params['expired-callback']();
            }
        };
        label.appendChild(box);
        label.appendChild(document.createTextNode(' Nisam robot'));
        element.appendChild(label);
        this.widgets.push(box);
        return this.widgets.length - 1;
    },
    reset: function (widgetId) {
        this.widgets.forEach(function (box, i) {
            if (widgetId === undefined || widgetId === i) {
                box.checked = false;
            }
        });
    }
};
