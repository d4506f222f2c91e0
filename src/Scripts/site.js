// The one page script: fills tables from JSON actions and posts forms, as the views declare it.
//   <table data-source="url" data-cols="a,b" data-filter="#form" data-key="a" data-delete="url" data-edit="#form">
//   <form data-post="url" data-reload="#table">   posts its fields, shows the reply, reloads tables
//   <form data-get="#table">                      a filter: reloads the table with its fields as query
//   <form action="/x?id={id}">                    a plain form: {id} takes the field's value; GET sends an empty date as "0"
//   data-key="name=column,..." names what a delete posts; data-field="column" on an input takes an edited row's value
//   <fieldset data-rows="field"> inputs with data-name, and a button data-act="add-row": each click adds
//   a row of those inputs to the JSON array in the form's field of that name
(function () {
    function token() {
        var t = document.querySelector('input[name=__RequestVerificationToken]');
        return t ? t.value : '';
    }
    function fields(form) {
        var p = new URLSearchParams();
        new FormData(form).forEach(function (v, k) { if (k !== '__RequestVerificationToken') p.append(k, v); });
        return p;
    }
    function post(url, params) {
        return fetch(url, {
            method: 'POST', credentials: 'same-origin', body: params,
            headers: { '__RequestVerificationToken': token() }
        }).then(function (r) { return r.text(); });
    }
    function rows(data) {
        if (Array.isArray(data)) return data;
        var keys = ['data', 'Data', 'result', 'rowItems'];
        for (var i = 0; i < keys.length; i++) if (data && Array.isArray(data[keys[i]])) return data[keys[i]];
        return data && typeof data === 'object' ? [data] : [];
    }
    function cell(v) {
        if (v === null || v === undefined) return '';
        var d = /^\/Date\((-?\d+)\)\/$/.exec(v);
        return d ? new Date(+d[1]).toISOString().substring(0, 10) : typeof v === 'object' ? JSON.stringify(v) : String(v);
    }
    function load(table) {
        var url = table.getAttribute('data-source');
        var filter = table.getAttribute('data-filter');
        if (filter) {
            // {name} in the url takes that field's value as a path segment; the rest go in the query.
            var query = new URLSearchParams();
            fields(document.querySelector(filter)).forEach(function (v, k) {
                if (url.indexOf('{' + k + '}') >= 0) url = url.replace('{' + k + '}', encodeURIComponent(v || '0'));
                else query.append(k, v);
            });
            url += (url.indexOf('?') < 0 ? '?' : '&') + query.toString();
        }
        return fetch(url, { credentials: 'same-origin' }).then(function (r) { return r.json(); }).then(function (data) {
            var list = rows(data);
            var cols = table.getAttribute('data-cols') ? table.getAttribute('data-cols').split(',') : Object.keys(list[0] || {});
            var html = '<thead><tr>' + cols.map(function (c) { return '<th>' + c + '</th>'; }).join('') + '<th></th></tr></thead><tbody>';
            list.forEach(function (row, i) {
                html += '<tr>' + cols.map(function (c) { return '<td>' + cell(row[c]).replace(/</g, '&lt;') + '</td>'; }).join('') + '<td>';
                if (table.getAttribute('data-edit')) html += '<button type="button" data-row="' + i + '" data-act="edit">Edit</button>';
                if (table.getAttribute('data-delete')) html += '<button type="button" data-row="' + i + '" data-act="delete">Delete</button>';
                html += '</td></tr>';
            });
            table.innerHTML = html + '</tbody>';
            table.rowsData = list;
        });
    }
    function reload(selector) {
        if (selector) document.querySelectorAll(selector).forEach(load);
    }
    document.addEventListener('click', function (e) {
        var b = e.target;
        if (b.getAttribute && b.getAttribute('data-act') === 'add-row') {
            var set = b.closest('fieldset[data-rows]');
            var field = b.form.elements[set.getAttribute('data-rows')];
            var list = JSON.parse(field.value || '[]'), item = {};
            set.querySelectorAll('[data-name]').forEach(function (i) { item[i.getAttribute('data-name')] = i.value; });
            list.push(item);
            field.value = JSON.stringify(list);
            set.querySelector('ol').insertAdjacentHTML('beforeend', '<li>' + JSON.stringify(item).replace(/</g, '&lt;') + '</li>');
            return;
        }
        var table = b.closest && b.closest('table[data-source]');
        if (!table || !b.getAttribute('data-act')) return;
        var row = table.rowsData[+b.getAttribute('data-row')];
        if (b.getAttribute('data-act') === 'edit') {
            var form = document.querySelector(table.getAttribute('data-edit'));
            Object.keys(row).forEach(function (k) {
                var input = form.elements[k] || form.querySelector('[data-field="' + k + '"]');
                if (input) input.value = cell(row[k]);
            });
            return;
        }
        var p = new URLSearchParams();
        (table.getAttribute('data-key') || '').split(',').forEach(function (k) {
            var name = k.split('=');
            p.append(name[0], cell(row[name[1] || name[0]]));
        });
        post(table.getAttribute('data-delete'), p).then(function () { load(table); });
    });
    document.addEventListener('submit', function (e) {
        var form = e.target;
        if (form.getAttribute('data-get')) {
            e.preventDefault();
            reload(form.getAttribute('data-get'));
        } else if (form.getAttribute('data-post')) {
            e.preventDefault();
            post(form.getAttribute('data-post'), fields(form)).then(function (text) {
                var out = form.querySelector('.reply');
                if (out) out.textContent = text;
                reload(form.getAttribute('data-reload'));
            });
        } else {
            // A plain form: {name} in its action takes that field's value. The exports read "0" as
            // no date, so a GET form sends an empty date as "0".
            var template = form.dataset.action || (form.dataset.action = form.getAttribute('action'));
            var action = template.replace(/\{(\w+)\}/g, function (m, k) { return encodeURIComponent(form.elements[k].value); });
            if (form.method !== 'get') { form.action = action; return; }
            e.preventDefault();
            var query = new URLSearchParams(new FormData(form));
            form.querySelectorAll('input[type=date]').forEach(function (i) { if (!i.value) query.set(i.name, '0'); });
            window.open(action + '?' + query, form.target || '_self');
        }
    });
    document.addEventListener('DOMContentLoaded', function () { reload('table[data-source]'); });
})();
