// VaultExplorer page script: the client side of the controls the views render (popups, menus, tree list,
// text box: their client-event handlers are named in data-ev-* attributes) and the explorer's own handlers.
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
        var c = { name: id, GetMainElement: function () { return document.getElementById(id); } };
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
            c.ShowAtPos = function (x, y) { fire(el, 'PopUp'); $('#' + id).css({ position: 'absolute', left: x, top: y }).show(); };
            c.GetItemByName = function (name) {
                var $i = $('#' + id + ' li[data-name="' + name + '"]');
                return { name: name, SetVisible: function (v) { $i.toggle(v); }, SetText: function (t) { $i.contents().last().replaceWith(t); } };
            };
        } else if ($el.is('.dx-treelist')) {
            c.GetFocusedNodeKey = function () { return $('#' + id + ' tr.dx-focused').attr('data-key') || null; };
            c.SetFocusedNodeKey = function (key) {
                var $t = $('#' + id);
                $t.find('tr.dx-focused').removeClass('dx-focused');
                $t.find('tr').filter(function () { return $(this).attr('data-key') === key; }).addClass('dx-focused');
            };
            c.GetRow = function (key) { return $('#' + id + ' tr').filter(function () { return $(this).attr('data-key') === key; }); };
            c.PerformCallback = function (args) {
                load(document.getElementById(id), $('#' + id).data('url'), args, function (html) {
                    $('#' + id).replaceWith(html);
                    dx.init(document);
                });
            };
            $.extend(c, $el.data('cp'));
        } else if ($el.is('.dx-loading')) {
            c.Show = function () { $('#' + id).show(); };
            c.Hide = function () { $('#' + id).hide(); };
        } else {
            c.GetText = function () { return $('#' + id).val(); };
        }
        $el.data('dx', c);
        window[id] = c;
        return c;
    }

    function init(root) {
        $(root).find('.dx-popup, .dx-menu, .dx-treelist, .dx-loading, [data-ev-keypress]').each(function () {
            $(this).removeData('dx');
            control(this);
            fire(this, 'Init');
        });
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
            fire(tl, 'ContextMenu', { objectType: 'Node', objectKey: $(this).attr('data-key'), htmlEvent: ev });
            return false;
        });

    return { init: init, fire: fire };
})(jQuery);

var ASPxClientEdit = {
    ClearEditorsInContainer: function (container) {
        $(container || '.dx-popup').find('input[type=text], textarea').val('');
    }
};

var vaultExplorer = (function ($) {
    var self = {}, folderMenuGuid = null;

    function url(path) { return (window.vaultExplorerRoot || '/') + path; }

    function parseKey(key) {
        var parts = {};
        (key || '').split('|').forEach(function (p) { var kv = p.split('='); parts[kv[0]] = kv[1]; });
        return parts;
    }

    function contentType() { return $('#ContentTypeGuid').val() || ''; }

    function post(path, data, done) {
        return $.ajax({ url: url(path), type: 'POST', data: data, traditional: true }).done(done);
    }

    // Every hash goes through ContentLoader, which keeps the last folder and chooses the view.
    self.navigate = function () {
        var hash = location.hash;
        $.get(url('Explorer/ContentLoader'), { hash: hash }).done(function (html) {
            $('#contentLoader').replaceWith(html);
            self.fill();
        });
        if (hash.length > 1) {
            post('Explorer/GetEntityNameByHash', { hash: hash.substring(1) }, function (r) {
                $('#breadcrumbs').html($('<ul>').append($('<li>').text('Top'), $('<li>').text('> ' + (r.success ? r.name : r.message))));
            });
        }
    };

    self.fill = function () {
        var $c = $('#contentLoader'), type = $c.data('type'), folder = type === 'Folder' ? $c.data('guid') : $c.data('folder');
        if ($('#singlePage').length) {
            $('#singlePage').load($('#singlePage').data('url'));
            return;
        }
        $('#splVaultExplorerMain_0').load(url('Explorer/VaultFoldersCallbackPanel'));
        if (type === 'Search') {
            $('#splVaultExplorerMain_1i0').load(url('Explorer/Search'), { hash: location.hash });
        } else if (folder) {
            self.loadFolder(folder, type && type !== 'Folder' ? location.hash : '');
        }
    };

    self.loadFolder = function (folderGuid, hash) {
        $.get(url('Explorer/ItemsRevisionsHead'), { folderGUID: folderGuid, contentTypeGUID: contentType(), hash: hash || '' }).done(function (html) {
            $('#splVaultExplorerMain_1i0').html(html).data('folder', folderGuid);
            dx.init('#splVaultExplorerMain_1i0');
            if (window.tlItemsRevisions && tlItemsRevisions.GetFocusedNodeKey()) self.getAspects();
        });
    };

    self.VaultSearch = function () {
        var text = $.trim($('#tbSearch').val());
        if (text) location.hash = '#Search/' + text;
    };

    self.bindDownloadRevisionLinks = function () {
        $('.link-to-download-revision').off('click').on('click', function () {
            var $a = $(this);
            $.post($a.data('url'), { revisionGuid: parseKey($a.data('itemrevision-key')).RevisionGuid }).done(function (r) {
                if (r.success) window.location = r.url; else alert(r.message);
            });
            return false;
        });
    };

    self.onTlItemsRevisionsBeginCallback = function (s, e) {
        e.customArgs.FolderGUID = $('#splVaultExplorerMain_1i0').data('folder');
        e.customArgs.ContentTypeGUID = contentType();
    };

    self.onTlItemsRevisionsEndCallback = function () { self.bindDownloadRevisionLinks(); };

    self.tlItemsRevisionsNodeClick = function () { };

    self.focusedRevisionGuid = function () {
        return window.tlItemsRevisions ? parseKey(tlItemsRevisions.GetFocusedNodeKey()).RevisionGuid : null;
    };

    self.getAspects = function () {
        var revision = self.focusedRevisionGuid();
        if (revision) $('#pluginsPane').load(url('Explorer/PluginsPane'), { RevisionGUID: revision });
    };

    self.openPlugin = function (link) {
        var $a = $(link);
        $('#pluginContent').load(url('Explorer/Plugin'), { revisionGuid: $a.data('revision'), pluginName: $a.data('plugin'), contentTypeGuid: $a.data('content-type') });
    };

    self.openRevision = function (guid) {
        post('Explorer/OpenRevision', { guid: guid }, function (r) {
            if (r.success) window.location = r.url; else alert(r.message);
        });
    };

    self.folderMenuGuid = function () { return folderMenuGuid; };

    $(document)
        .on('contextmenu', '#tvVaultFolders', function (ev) {
            var $li = $(ev.target).closest('li.folder');
            folderMenuGuid = $li.length ? $li.data('guid') : null;
            pmFolders.ShowAtPos(ev.pageX, ev.pageY);
            return false;
        })
        .on('submit', '#CreateOrEditFolderForm', function () {
            var $f = $(this);
            $.post($f.attr('action'), $f.serialize()).done(function (r) {
                if (r.result !== 'Ok') { alert(r.message); return; }
                $f.closest('.dx-popup').find('.dx-popup-close').click();
                location.hash = '#Folder/' + r.guid;
                self.navigate();
            });
            return false;
        })
        .on('click', '.open-revision', function () { self.openRevision($(this).data('guid')); return false; })
        .on('click', '.open-plugin', function () { self.openPlugin(this); return false; })
        .on('click', '.remove-trustee', function () { $(this).closest('tr').remove(); return false; })
        .on('submit', '#ShareForm', function () {
            var $f = $(this), trustees = [];
            $f.find('.trustees tr[data-guid]').each(function () {
                trustees.push({ Guid: $(this).data('guid'), IsGroup: $(this).data('group'), CanEdit: $(this).find('.can-edit').is(':checked') });
            });
            $.ajax({
                url: $f.data('url'), type: 'POST', contentType: 'application/json',
                data: JSON.stringify({
                    objectGuid: $f.data('object-guid'), objectType: $f.data('object-type') || 'Folder',
                    sharingLevel: +$f.find('[name=sharingLevel]:checked').val(), trusteesList: trustees,
                    applyToChildren: $f.find('[name=applyToChildren]').is(':checked')
                })
            }).done(function (r) { alert(r.message); if (r.result) pcShare.Hide(); });
            return false;
        });

    $(window).on('hashchange', self.navigate);

    $(function () {
        dx.init(document);
        var $open = $('#openDxpLink');
        if ($open.length) self.openRevision($open.data('guid'));
        if ($('#contentLoader').length) {
            if (location.hash.length > 1) self.navigate(); else self.fill();
        }
    });

    return self;
})(jQuery);

function OnCreateFolderBeginCallback(s, e) {
    if (e.customArgs.FolderGUID === undefined) e.customArgs.FolderGUID = vaultExplorer.folderMenuGuid() || '';
}

function OnpcShareBeginCallback(s, e) {
    e.customArgs.sharingObjectGuid = s.sharingObjectGuid;
}

function OnpcShareEndCallback(s) {
    var $f = $('#ShareForm').attr('data-object-type', s.sharingObjectType);
    $f.find('.add-users, .add-groups').each(function () {
        var isGroup = $(this).hasClass('add-groups') ? 1 : 0;
        $(this).tokenInput($(this).data('url'), {
            queryParam: 'q',
            onAdd: function (t) {
                $f.find('.trustees').append($('<tr>').attr({ 'data-guid': t.id, 'data-group': isGroup }).append(
                    $('<td>').text(t.name), $('<td><input type="checkbox" class="can-edit" /></td>'), $('<td><a href="#" class="remove-trustee">Remove</a></td>')));
            }
        });
    });
}

function pmFolders_OnPopUp(s) {
    var onFolder = !!vaultExplorer.folderMenuGuid();
    ['pmiCreateFolder', 'pmiEditFolder', 'pmiShareFolder', 'pmiRemoveFolder'].forEach(function (n) { s.GetItemByName(n).SetVisible(onFolder); });
    s.GetItemByName('pmiChangeFollow').SetVisible(false);
}

function pmFolders_OnItemClick(s, e) {
    var guid = vaultExplorer.folderMenuGuid();
    switch (e.item.name) {
        case 'pmiCreateFolderTopLevel':
            pcCreateFolder.PerformCallback({ FolderGUID: '' });
            break;
        case 'pmiCreateFolder':
            pcCreateFolder.Show();
            break;
        case 'pmiEditFolder':
            pcEditFolder.Show();
            break;
        case 'pmiShareFolder':
            pcShare.sharingObjectGuid = guid;
            pcShare.sharingObjectType = 'Folder';
            pcShare.Show();
            break;
        case 'pmiRemoveFolder':
            if (confirm('Remove this folder?')) {
                $.post((window.vaultExplorerRoot || '/') + 'Explorer/DeleteFolder', { guid: guid }).done(function (r) {
                    if (r.result !== 'Ok') { alert(r.message); return; }
                    location.hash = r.parentFolderGUID ? '#Folder/' + r.parentFolderGUID : '';
                    vaultExplorer.navigate();
                });
            }
            break;
        case 'pmiExpandAll':
            $('#tvVaultFolders ul').show();
            break;
        case 'pmiCollapseAll':
            $('#tvVaultFolders ul ul').hide();
            break;
    }
}

function tlItemsRevisions_onContextMenu(s, e) {
    s.SetFocusedNodeKey(e.objectKey);
    pmItemRevision.rowKey = e.objectKey;
    var isItem = e.objectKey.indexOf('Type=Item') === 0;
    pmItemRevision.GetItemByName('pmiItemSinglePage').SetVisible(isItem);
    pmItemRevision.GetItemByName('pmiRevisionSinglePage').SetVisible(!isItem);
    pmItemRevision.ShowAtPos(e.htmlEvent.pageX, e.htmlEvent.pageY);
}

function pmItemRevision_OnItemClick(s, e) {
    var key = {}, root = window.vaultExplorerRoot || '/';
    (s.rowKey || '').split('|').forEach(function (p) { var kv = p.split('='); key[kv[0]] = kv[1]; });
    var done = function (r) { if (!r.success) alert(r.message); else tlItemsRevisions.PerformCallback(); };
    switch (e.item.name) {
        case 'pmiItemRevisionOpenRevision':
            vaultExplorer.openRevision(key.RevisionGuid);
            break;
        case 'pmiItemRevisionShare':
            pcShare.sharingObjectGuid = key.ItemGuid;
            pcShare.sharingObjectType = 'Item';
            pcShare.Show();
            break;
        case 'pmiItemSinglePage':
            location.hash = '#Item/' + key.ItemGuid + '/Full';
            break;
        case 'pmiRevisionSinglePage':
            location.hash = '#Revision/' + key.RevisionGuid + '/Full';
            break;
        case 'pmiItemRevisionDeleteItem':
            if (confirm('Delete this item?')) $.post(root + 'Explorer/DeleteItem', { Guid: key.ItemGuid }).done(done);
            break;
        case 'pmiItemRevisionDeleteRevision':
            if (confirm('Delete this revision?')) $.post(root + 'Explorer/DeleteRevision', { Guid: key.RevisionGuid }).done(done);
            break;
    }
}
