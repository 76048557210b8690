// Sends the forms and links marked data-ajax by XHR and shows the JSON answer's Message and Errors in
// #message. data-reload reloads the page after a good answer; data-done="name" hands the answer to
// window.name(json, element) instead; data-confirm asks first; data-method="POST" posts a link, with the
// page's anti-forgery token when it has one.
(function () {
    function show(json) {
        var box = document.getElementById('message');
        if (!box || !json || json.Message === undefined) return;
        box.innerHTML = (json.Message || '') +
            (json.Errors ? '<ul><li>' + json.Errors.join('</li><li>') + '</li></ul>' : '');
        box.className = json.Result ? 'ok' : 'error';
    }
    function send(method, url, body, element) {
        var xhr = new XMLHttpRequest();
        xhr.open(method, url);
        xhr.setRequestHeader('X-Requested-With', 'XMLHttpRequest');
        xhr.onload = function () {
            var json = null;
            try { json = JSON.parse(xhr.responseText); } catch (e) { }
            show(json);
            var done = element.getAttribute('data-done');
            if (done) window[done](json, element);
            else if (json && json.Result && element.hasAttribute('data-reload')) setTimeout(function () { location.reload(); }, 1000);
        };
        xhr.send(body);
    }
    document.addEventListener('submit', function (e) {
        var form = e.target;
        if (!form.hasAttribute('data-ajax')) return;
        e.preventDefault();
        send('POST', form.action, new FormData(form), form);
    });
    document.addEventListener('click', function (e) {
        var link = e.target.closest('a[data-ajax]');
        if (!link) return;
        e.preventDefault();
        if (link.hasAttribute('data-confirm') && !confirm(link.getAttribute('data-confirm'))) return;
        var method = link.getAttribute('data-method') || 'GET', body = null, token;
        if (method == 'POST') {
            body = new FormData();
            if ((token = document.querySelector('input[name=__RequestVerificationToken]'))) body.append(token.name, token.value);
        }
        send(method, link.href, body, link);
    });
})();
