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
