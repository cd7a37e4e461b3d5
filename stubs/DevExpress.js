// Stand-in for DevExpress's client library (not served by any registry): the client objects of the popups,
// popup menus and tree lists that stubs/DevExpress.cs renders, each set up by the script written after its markup;
// their client-event handlers are named in data-ev-* attributes.
var dx = (function ($) {
    function handler(el, name) {
        var code = $(el).attr('data-ev-' + name.toLowerCase());
        if (!code) return null;
        return /^\s*function/.test(code) ? eval('(' + code + ')') : code.split('.').reduce(function (o, k) { return o && o[k]; }, window);
    }

    function fire(el, name, e) {
        var f = handler(el, name);
        if (f) f(control(el), e || {});
        return e;
    }

    function load(el, url, params, done) {
        var e = fire(el, 'BeginCallback', { customArgs: params || {} });
        $.ajax({ url: url, type: $(el).is('.dx-treelist') ? 'POST' : 'GET', data: e.customArgs, traditional: true }).done(function (html) {
            done(html);
            fire(el, 'EndCallback');
        });
    }

    function control(el) {
        var $el = $(el), id = el.id;
        if ($el.data('dx')) return $el.data('dx');
        var c = {};
        if ($el.is('.dx-popup')) {
            c.Show = function () { this.PerformCallback(); };
            c.PerformCallback = function (args) {
                var $p = $('#' + id);
                load($p[0], $p.data('url'), args, function (html) {
                    $p.find('.dx-popup-content').html(html);
                    $p.show();
                });
            };
            c.Hide = function () { $('#' + id).hide(); fire(document.getElementById(id), 'CloseUp'); };
        } else if ($el.is('.dx-menu')) {
            c.ShowAtPos = function (x, y) { fire(el, 'PopUp'); $('#' + id).show().offset({ left: x, top: y }); };
            c.GetItemByName = function (name) {
                var $i = $('#' + id + ' li[data-name="' + name + '"]');
                return { SetVisible: function (v) { $i.toggle(v); } };
            };
        } else {
            c.GetFocusedNodeKey = function () { return $('#' + id + ' tr.dx-focused').attr('data-key') || null; };
            c.SetFocusedNodeKey = function (key) {
                var $t = $('#' + id);
                $t.find('tr.dx-focused').removeClass('dx-focused');
                $t.find('tr').filter(function () { return $(this).attr('data-key') === key; }).addClass('dx-focused');
            };
            c.PerformCallback = function (args) {
                load(document.getElementById(id), $('#' + id).data('url'), args, function (html) { $('#' + id).replaceWith(html); });
            };
            $.extend(c, $el.data('cp'));
        }
        $el.data('dx', c);
        window[id] = c;
        return c;
    }

    function init(id) {
        var el = document.getElementById(id);
        control(el);
        fire(el, 'Init');
    }

    $(document)
        .on('keypress', '[data-ev-keypress]', function (ev) { fire(this, 'KeyPress', { htmlEvent: ev }); })
        .on('click', '.dx-popup-close', function () { window[$(this).closest('.dx-popup').attr('id')].Hide(); return false; })
        .on('click', '.dx-menu li', function () {
            var menu = $(this).closest('.dx-menu').hide()[0];
            fire(menu, 'ItemClick', { item: { name: $(this).data('name') } });
        })
        .on('click', function () { $('.dx-menu').hide(); })
        .on('click', '.dx-treelist tbody tr', function (ev) {
            var tl = $(this).closest('.dx-treelist')[0], key = $(this).attr('data-key');
            if (window[tl.id].GetFocusedNodeKey() !== key) {
                window[tl.id].SetFocusedNodeKey(key);
                fire(tl, 'FocusedNodeChanged');
            }
            fire(tl, 'NodeClick', { nodeKey: key, htmlEvent: ev });
        })
        .on('contextmenu', '.dx-treelist tbody tr', function (ev) {
            var tl = $(this).closest('.dx-treelist')[0];
            fire(tl, 'ContextMenu', { objectKey: $(this).attr('data-key'), htmlEvent: ev });
            return false;
        });

    return { init: init };
})(jQuery);

var ASPxClientEdit = {
    ClearEditorsInContainer: function (container) {
        $(container || '.dx-popup').find('input[type=text], textarea').val('');
    }
};
