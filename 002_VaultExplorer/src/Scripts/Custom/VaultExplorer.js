// VaultExplorer page script: the explorer's handlers of the controls its views render, and its own page logic.
var vaultExplorer = (function ($) {
    var self = {}, folderMenuGuid = null;

    self.parseKey = function (key) {
        var parts = {};
        (key || '').split('|').forEach(function (p) { var kv = p.split('='); parts[kv[0]] = kv[1]; });
        return parts;
    };

    function contentType() { return $('#ContentTypeGuid').val() || ''; }

    function post(path, data, done) {
        return $.ajax({ url: path, type: 'POST', data: data, traditional: true }).done(done);
    }

    // The hash as the user wrote it: the browser gives it back percent-encoded, and the search text goes in encoded.
    function hash() { return decodeURIComponent(location.hash); }

    // Every hash goes through ContentLoader, which keeps the last folder and chooses the view.
    self.navigate = function () {
        $.get('/Explorer/ContentLoader', { hash: hash() }).done(function (html) {
            $('#contentLoader').replaceWith(html);
            self.fill();
        });
        if (location.hash.length > 1) {
            post('/Explorer/GetEntityNameByHash', { hash: hash().substring(1) }, function (r) {
                $('#breadcrumbs').html($('<ul>').append($('<li>').text('Top'), $('<li>').text('> ' + (r.success ? r.name : r.message))));
            });
        }
    };

    // The browser fires no hashchange when the hash stays the same, so that one is reloaded here.
    self.go = function (target) {
        if (location.hash === target) self.navigate(); else location.hash = target;
    };

    self.fill = function () {
        var $c = $('#contentLoader'), type = $c.data('type'), folder = type === 'Folder' ? $c.data('guid') : $c.data('folder');
        if ($('#singlePage').length) {
            $('#singlePage').load($('#singlePage').data('url'));
            return;
        }
        $('#splVaultExplorerMain_0').load('/Explorer/VaultFoldersCallbackPanel');
        if (type === 'Search') {
            $('#splVaultExplorerMain_1i0').load('/Explorer/Search', { hash: hash() });
        } else if (folder) {
            self.loadFolder(folder, type && type !== 'Folder' ? hash() : '');
        }
    };

    self.loadFolder = function (folderGuid, hash) {
        $.get('/Explorer/ItemsRevisionsHead', { folderGUID: folderGuid, contentTypeGUID: contentType(), hash: hash || '' }).done(function (html) {
            $('#splVaultExplorerMain_1i0').html(html).data('folder', folderGuid);
            if (window.tlItemsRevisions && tlItemsRevisions.GetFocusedNodeKey()) self.getAspects();
        });
    };

    self.VaultSearch = function () {
        var text = $.trim($('#tbSearch').val());
        if (text) location.hash = '#Search/' + encodeURIComponent(text);
    };

    self.bindDownloadRevisionLinks = function () {
        $('.link-to-download-revision').off('click').on('click', function () {
            var $a = $(this);
            $.post($a.data('url'), { revisionGuid: self.parseKey($a.data('itemrevision-key')).RevisionGuid }).done(function (r) {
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
        return window.tlItemsRevisions ? self.parseKey(tlItemsRevisions.GetFocusedNodeKey()).RevisionGuid : null;
    };

    self.getAspects = function () {
        var revision = self.focusedRevisionGuid();
        if (revision) $('#pluginsPane').load('/Explorer/PluginsPane', { RevisionGUID: revision });
    };

    self.openPlugin = function (link) {
        var $a = $(link);
        $('#pluginContent').load('/Explorer/Plugin', { revisionGuid: $a.data('revision'), pluginName: $a.data('plugin'), contentTypeGuid: $a.data('content-type') });
    };

    self.openRevision = function (guid) {
        post('/Explorer/OpenRevision', { guid: guid }, function (r) {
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
                pcCreateFolder.Hide();
                pcEditFolder.Hide();
                self.go('#Folder/' + r.guid);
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
                $.post('/Explorer/DeleteFolder', { guid: guid }).done(function (r) {
                    if (r.result !== 'Ok') { alert(r.message); return; }
                    vaultExplorer.go(r.parentFolderGUID ? '#Folder/' + r.parentFolderGUID : '');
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
    var key = vaultExplorer.parseKey(s.rowKey);
    var done = function (r) { if (!r.success) alert(r.message); else vaultExplorer.loadFolder($('#splVaultExplorerMain_1i0').data('folder')); };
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
            if (confirm('Delete this item?')) $.post('/Explorer/DeleteItem', { Guid: key.ItemGuid }).done(done);
            break;
        case 'pmiItemRevisionDeleteRevision':
            if (confirm('Delete this revision?')) $.post('/Explorer/DeleteRevision', { Guid: key.RevisionGuid }).done(done);
            break;
    }
}
