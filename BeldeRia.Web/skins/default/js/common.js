// BeldeRia 默认主题脚本 (皮肤路径: {$skinpath})
function belderiaLoad(element) {
    var xhr = new XMLHttpRequest();
    xhr.open("GET", element.getAttribute("data-url"));
    xhr.onload = function () { element.innerHTML = xhr.responseText; };
    xhr.send();
}
function belderiaRefreshCode(img) {
    img.src = img.src.replace(/\?.*$/, "") + "?t=" + new Date().getTime();
}
window.addEventListener("load", function () {
    var tags = document.getElementById("subtags");
    if (tags) belderiaLoad(tags);
});
function belderiaCheckUrl(input, action, current) {
    var span = document.getElementById("urlcheck");
    if (input.value == "" || input.value == current) { span.innerHTML = ""; return; }
    var xhr = new XMLHttpRequest();
    xhr.open("POST", action);
    xhr.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
    xhr.onload = function () { span.innerHTML = JSON.parse(xhr.responseText).isexist ? "该别名已经存在" : "可以使用"; };
    xhr.send("url=" + encodeURIComponent(input.value));
}
