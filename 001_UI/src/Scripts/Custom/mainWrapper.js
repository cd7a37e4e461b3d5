// TC2 UI page script: the configurations list and its commands; VaultExplorer is embedded for picking items.
var mainWrapper = (function ($) {
    var self = {}, confGuid = null;

    function confOf(el) { return $(el).closest('.configuration').data('guid'); }

    function popup(title, url, data, init) {
        $('#tc2Popup .title').text(title);
        $('#tc2Popup .content').load(url, data, function () {
            $('#tc2Popup').show();
            if (init) init();
        });
    }

    function closePopup() { $('#tc2Popup').hide().find('.content').empty(); }

    self.list = function () {
        $.post($('#configurations').data('url')).done(function (html) { $('#configurations').html(html); });
    };

    self.refresh = function (guid) {
        $.post('/Home/RefreshConfiguration', { guid: guid }).done(function (html) {
            $('.configuration').filter(function () { return $(this).data('guid') === guid; }).replaceWith(html);
        });
    };

    function command(path, data, done) {
        $.post(path, data).done(function (r) {
            if (r.success === false) alert(r.message || 'The configuration could not be changed');
            else if (done) done(r); else self.refresh(data.confGuid || data.guid);
        });
    }

    function addRevisions(revisionGuids) {
        if (!revisionGuids) { alert('Select a revision first'); return; }
        command('/Home/AddConfigItemsToConf', { confGuid: confGuid, revisionGuids: revisionGuids }, function () {
            closePopup();
            self.refresh(confGuid);
        });
    }

    $(document)
        .on('click', '#tc2Popup .close', function () { closePopup(); return false; })
        .on('click', '#createConfiguration', function () { popup('Create configuration', $(this).data('url')); })
        .on('click', '.edit-configuration', function () {
            popup('Edit configuration', '/Home/EditConfigurationPopupControl', { guid: confOf(this) });
        })
        .on('submit', '#ConfigurationForm', function () {
            var $f = $(this), guid = $f.find('[name=GUID]').val();
            var data = guid ? { guid: guid, hrid: $f.find('[name=HRID]').val(), description: $f.find('[name=DESCRIPTION]').val() } : $f.serialize();
            $.post($f.data('url'), data).done(function (r) {
                if (!r.success) { alert(r.message || 'The configuration could not be changed'); return; }
                closePopup();
                if (guid) self.refresh(guid); else self.list();
            });
            return false;
        })
        .on('click', '.save-configuration', function () {
            $.post('/Home/SaveConfiguration', { guid: confOf(this) }).done(function (r) {
                if (r.warnings) alert(r.warnings);
                self.list();
            });
        })
        .on('click', '.cancel-configuration', function () {
            var guid = confOf(this), $conf = $(this).closest('.configuration');
            command('/Home/CancelEditingConfiguration', { guid: guid }, function (r) {
                if (r.isnew) $conf.remove(); else self.refresh(guid);
            });
        })
        .on('click', '.remove-configuration', function () {
            if (!confirm('Remove this configuration?')) return;
            $.post('/Home/RemoveConfiguration', { guid: confOf(this) }).done(function (r) {
                if (r.status !== 'Ok') alert(r.status);
                self.list();
            });
        })
        .on('click', '.add-items', function () {
            confGuid = confOf(this);
            popup('Add vault items', '/Home/GetVaultExplorer', { contentTypeGUID: '' }, vaultExplorer.fill);
        })
        .on('click', '.add-bom', function () {
            confGuid = confOf(this);
            popup('Add a bill of materials', '/Home/GetVaultExplorerLight', { contentTypeGUID: '777CFFF9-196A-4223-8E9D-5ADC4DAEDD79' });
        })
        .on('click', '.add-focused-revision', function () { addRevisions(vaultExplorer.focusedRevisionGuid()); })
        .on('click', '.add-checked-revisions', function () {
            addRevisions($('#tc2Popup .select-revision:checked').map(function () { return this.value; }).get().join(','));
        })
        .on('click', '.toggle-required', function () {
            command('/Home/ChangeConfigItemsRequiredParam', { confGuid: confOf(this), revisionGuid: $(this).closest('tr').data('revision') });
        })
        .on('click', '.remove-item', function () {
            command('/Home/RemoveConfigItemFromConf', { confGuid: confOf(this), revisionGuid: $(this).closest('tr').data('revision') });
            return false;
        })
        .on('click', '.add-role', function () {
            confGuid = confOf(this);
            popup('Add role', '/Home/AddVaultRole', null, function () {
                var $select = $('#RoleGuid');
                $.getJSON($('#RoleForm').data('groups-url'), { q: '' }).done(function (groups) {
                    groups.forEach(function (g) { $select.append($('<option>').val(g.id).text(g.name)); });
                });
            });
        })
        .on('submit', '#RoleForm', function () {
            command($(this).data('url'), { confGuid: confGuid, roleGuid: $('#RoleGuid').val() }, function () {
                closePopup();
                self.refresh(confGuid);
            });
            return false;
        })
        .on('click', '.remove-role', function () {
            command('/Home/RemoveRoleFromConf', { confGuid: confOf(this), roleGuid: $(this).closest('li').data('role') });
            return false;
        });

    $(function () {
        if ($('#configurations').length) self.list();
    });

    return self;
})(jQuery);
