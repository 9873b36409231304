// Shared by the pages: posts the fields named by their ids (the controller's parameter names) and hands on the answer.
function $(id) { return document.getElementById(id); }
function fields(names) {
    var data = new FormData();
    names.forEach(function (name) { data.append(name, $(name).type == 'checkbox' ? $(name).checked : $(name).value); });
    return data;
}
function send(url, data, done) {
    var request = new XMLHttpRequest();
    request.open('POST', url);
    request.onload = function () { done(request.responseText); };
    request.send(data);
}
function reloadWith(message) { location.search = '?message=' + encodeURIComponent(message); }
function dateTime(json) {
    var date = new Date(parseInt(json.substr(6)));
    return new Date(date - date.getTimezoneOffset() * 60000).toISOString().substr(0, 16);
}
