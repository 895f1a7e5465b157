// icpopscript.js: run by AbcScripter in its script engine (JSContext). It reads the ABC file
// {input_file}, renders each tune to SVG with abcjs (res/abc/abcjs_basic-6.2.4.js under
// {res_url}) and writes the pages to the log in the layout AbcScripter parses: the first page
// opens a frame svg (with the page size on its second line), every tune is one svg, and a line
// "</svg>" ends each page. The host gives load(path), readFile(path) and log(text).
// Minimal DOM for abcjs inside a script engine with no browser: elements are kept as a tree and
// serialized to SVG markup; text is measured from its length and font size.
var __ids = {};
function __Style() {}
function __ClassList(el) { this.el = el; }
__ClassList.prototype.add = function () { for (var i = 0; i < arguments.length; i++) { var c = (this.el.getAttribute('class') || '').split(' ').filter(function (x) { return x; }); if (c.indexOf(arguments[i]) < 0) c.push(arguments[i]); this.el.setAttribute('class', c.join(' ')); } };
__ClassList.prototype.remove = function () { for (var i = 0; i < arguments.length; i++) { var n = arguments[i]; this.el.setAttribute('class', (this.el.getAttribute('class') || '').split(' ').filter(function (x) { return x && x !== n; }).join(' ')); } };
__ClassList.prototype.contains = function (n) { return (this.el.getAttribute('class') || '').split(' ').indexOf(n) >= 0; };
__ClassList.prototype.toggle = function (n) { if (this.contains(n)) this.remove(n); else this.add(n); };
function __Node(tag) {
  this.tagName = tag; this.nodeName = tag; this.nodeType = 1; this.attrs = {}; this.attrOrder = [];
  this.childNodes = []; this.parentNode = null; this.style = new __Style(); this.classList = new __ClassList(this); this.text = null;
}
__Node.prototype.setAttribute = function (n, v) { if (!(n in this.attrs)) this.attrOrder.push(n); this.attrs[n] = String(v); if (n === 'id') __ids[v] = this; };
__Node.prototype.setAttributeNS = function (ns, n, v) { this.setAttribute(n, v); };
__Node.prototype.getAttribute = function (n) { return n in this.attrs ? this.attrs[n] : null; };
__Node.prototype.hasAttribute = function (n) { return n in this.attrs; };
__Node.prototype.removeAttribute = function (n) { delete this.attrs[n]; this.attrOrder = this.attrOrder.filter(function (x) { return x !== n; }); };
__Node.prototype.appendChild = function (c) { if (c.parentNode) c.parentNode.removeChild(c); c.parentNode = this; this.childNodes.push(c); return c; };
__Node.prototype.insertBefore = function (c, ref) { if (!ref) return this.appendChild(c); if (c.parentNode) c.parentNode.removeChild(c); c.parentNode = this; var i = this.childNodes.indexOf(ref); this.childNodes.splice(i < 0 ? this.childNodes.length : i, 0, c); return c; };
__Node.prototype.removeChild = function (c) { var i = this.childNodes.indexOf(c); if (i >= 0) this.childNodes.splice(i, 1); c.parentNode = null; return c; };
__Node.prototype.replaceChild = function (n, o) { this.insertBefore(n, o); this.removeChild(o); return o; };
__Node.prototype.cloneNode = function (deep) { var n = new __Node(this.tagName); for (var k in this.attrs) n.setAttribute(k, this.attrs[k]); n.text = this.text; if (deep) this.childNodes.forEach(function (c) { n.appendChild(c.cloneNode(true)); }); return n; };
__Node.prototype.addEventListener = function () {};
__Node.prototype.removeEventListener = function () {};
__Node.prototype.querySelector = function () { return null; };
__Node.prototype.querySelectorAll = function () { return []; };
__Node.prototype.getElementsByTagName = function () { return []; };
__Node.prototype.getBoundingClientRect = function () { return { left: 0, top: 0, right: 0, bottom: 0, width: 0, height: 0, x: 0, y: 0 }; };
Object.defineProperty(__Node.prototype, 'firstChild', { get: function () { return this.childNodes[0] || null; } });
Object.defineProperty(__Node.prototype, 'lastChild', { get: function () { return this.childNodes[this.childNodes.length - 1] || null; } });
Object.defineProperty(__Node.prototype, 'children', { get: function () { return this.childNodes.filter(function (c) { return c.nodeType === 1; }); } });
Object.defineProperty(__Node.prototype, 'nextSibling', { get: function () { var p = this.parentNode; if (!p) return null; return p.childNodes[p.childNodes.indexOf(this) + 1] || null; } });
Object.defineProperty(__Node.prototype, 'innerHTML', { get: function () { return ''; }, set: function (v) { this.childNodes = []; if (v) this.text = v; } });
Object.defineProperty(__Node.prototype, 'textContent', {
  get: function () { return this.text != null ? this.text : this.childNodes.map(function (c) { return c.textContent; }).join(''); },
  set: function (v) { this.childNodes = []; this.text = v == null ? null : String(v); } });
__Node.prototype.__fontSize = function () { for (var n = this; n; n = n.parentNode) { var f = n.getAttribute && n.getAttribute('font-size'); if (f) return parseFloat(f); } return 16; };
__Node.prototype.getBBox = function () { var t = this.textContent || ''; var fs = this.__fontSize(); return { x: 0, y: -fs * 0.8, width: t.length * fs * 0.55, height: fs * 1.2 }; };
__Node.prototype.getComputedTextLength = function () { return this.getBBox().width; };
function __esc(s) { return String(s).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;').replace(/"/g, '&quot;'); }
function __serialize(n) {
  if (n.nodeType === 3) return __esc(n.text);
  var s = '<' + n.tagName;
  n.attrOrder.forEach(function (k) { if (k in n.attrs) s += ' ' + k + '="' + __esc(n.attrs[k]) + '"'; });
  var inner = n.text != null ? __esc(n.text) : n.childNodes.map(__serialize).join('');
  return s + (inner ? '>' + inner + '</' + n.tagName + '>' : '/>');
}
var document = {
  body: new __Node('body'),
  createElementNS: function (ns, tag) { return new __Node(tag); },
  createElement: function (tag) { return new __Node(tag); },
  createTextNode: function (t) { var n = new __Node('#text'); n.nodeType = 3; n.text = String(t); return n; },
  getElementById: function (id) { return __ids[id] || null; },
  querySelector: function () { return null; },
  querySelectorAll: function () { return []; },
  createEvent: function () { return { initEvent: function () {} }; },
  addEventListener: function () {}
};
var window = this; var self = this;
var navigator = { userAgent: 'script' };
function setTimeout(f) { return 0; } function clearTimeout() {} function requestAnimationFrame() { return 0; }

// AbcScripter writes both paths with backslashes; the space keeps a final backslash from
// escaping the closing quote.
var __input = String.raw`{input_file} `.trim().replace(/\\/g, '/');
var __res = String.raw`{res_url} `.trim().replace(/\\/g, '/');
load(__res + 'abc/abcjs_basic-6.2.4.js');

(function () {
  var text = readFile(__input).replace(/\r\n?/g, '\n');
  function inches(name, def) {
    var m = new RegExp('^%%' + name + '\\s+([0-9.]+)in', 'm').exec(text);
    return m ? parseFloat(m[1]) * 96 : def;
  }
  var m = /^%%scale\s+([0-9.]+)/m.exec(text);
  var scale = m ? parseFloat(m[1]) : 1;
  var pageWidth = inches('pagewidth', 816);
  var margins = inches('leftmargin', 0) + inches('rightmargin', 0);
  var staffwidth = Math.max(100, (pageWidth - margins) / scale - 30);

  // The lines before the first tune are the file header and go with every tune.
  var parts = text.split(/\n(?=X:)/);
  var header = /^X:/.test(parts[0]) ? '' : parts.shift() + '\n';
  var pages = [];
  parts.forEach(function (tune) {
    // A blank line ends a tune in ABC, so the blank lines AbcScripter leaves among the header
    // directives (before K:) are dropped.
    var lines = tune.split('\n'), k = 0;
    while (k < lines.length && !/^K:/.test(lines[k])) k++;
    tune = lines.filter(function (l, i) { return i >= k || l.trim().length > 0; }).join('\n');
    var div = document.createElement('div');
    ABCJS.renderAbc(div, header + tune, { staffwidth: staffwidth, scale: scale, paddingleft: 0, paddingright: 0 });
    div.childNodes.forEach(function (svg) {
      if (svg.tagName !== 'svg') return;
      var attrs = '';
      svg.attrOrder.forEach(function (k) {
        if (k !== 'version' && k !== 'xmlns' && k !== 'xmlns:xlink' && k in svg.attrs) attrs += ' ' + k + '="' + __esc(svg.attrs[k]) + '"';
      });
      pages.push({
        open: '<svg version="1.1" xmlns="http://www.w3.org/2000/svg" xmlns:xlink="http://www.w3.org/1999/xlink"' + attrs + '>',
        body: svg.childNodes.map(__serialize).join(''),
        width: Math.ceil(parseFloat(svg.getAttribute('width')) || pageWidth),
        height: Math.ceil(parseFloat(svg.getAttribute('height')) || 0)
      });
    });
  });
  if (pages.length === 0) return;
  var w = 0, h = 0;
  pages.forEach(function (p) { w = Math.max(w, p.width); h = Math.max(h, p.height); });
  pages.forEach(function (p, i) {
    if (i === 0) {
      log('<svg version="1.1" xmlns="http://www.w3.org/2000/svg" width="' + w + '" height="' + h + '">');
      log('<svg width="' + w + '" height="' + h + '"></svg>');
      log(p.open);
      log(p.body);
      log(' </svg>');
      log(' </svg>');
    } else {
      log(p.open);
      log(p.body);
      log('</svg>');
    }
    log('</svg>');
  });
})();
