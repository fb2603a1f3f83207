/*
 * 统计查询页公用脚本：由页面所列条件拼出 where 片段，提交到结果页；保存、读取、修改、删除统计（G_S_Stat_User）。
 *
 * 页面标记：
 *   <div id="Stat" data-class="Web.Stat.X" data-show="X_Show.aspx" data-prefix="tb_Form_" data-text="StrCondition"
 *        data-update="U1|U2" data-sitem="预选的统计名称">
 *   条件控件：data-col="列" data-label="标题"，可选 data-op（= 默认，>=、<、<=、like% 前缀、like 包含、in）、
 *     data-value="隐藏域 id"（自动完成框：值取隐藏域，显示取本框）、data-suffix（加在值后，如 " 23:59:59"）、
 *     data-con="Con 以外的表单字段名"（如 ConItem、OBillCon）。值为空或 -1 的条件不用。
 *   data-stat="Stitle|SItemID|SItem|Group|Presets"：标题、统计名称、统计项目、分组（下拉框或单选列表）、已保存的统计列表。
 *   data-form="表单字段名"：按原名一并提交的字段（如 tb_Form_Stat_Content、h_flag222）。
 *   根上 data-cons="ConItem|ConApply"：这些条件字段无条件时也提交（空串）。
 *   data-setcol="id1|id2"（单选钮、下拉框）：选中时把 id1、id2 的 data-col 改为本控件的 data-column，无此属性时为其值
 *     （如按哪种日期统计；服务器端单选钮的值是控件名，列写在 data-column，属性在包着它的 span 上）。
 *   隐藏域 Hidden_HospitalID、Hidden_SubSysId、Hidden_SStatID（可用 data-hospital、data-subsys、data-statid 改名）。
 */
var Stat = (function () {
    function root() { return document.getElementById('Stat'); }
    function cfg(name, dflt) { var r = root(), v = r && r.getAttribute('data-' + name); return v === null ? dflt : v; }
    function byId(id) { return document.getElementById(id); }
    function all(attr) { return Array.prototype.slice.call(document.querySelectorAll('[' + attr + ']')); }
    function stat(role) { return document.querySelector('[data-stat="' + role + '"]'); }
    function esc(v) { return String(v).replace(/'/g, "''"); }

    // 下拉框、文本框取值；单选/复选列表取选中的值
    function value(el) {
        if (!el) return '';
        if (el.tagName == 'SELECT' || el.tagName == 'INPUT' || el.tagName == 'TEXTAREA') return el.value;
        var checked = el.querySelector('input:checked');
        return checked ? checked.value : '';
    }
    function text(el) {
        if (!el) return '';
        if (el.tagName == 'SELECT') return el.selectedIndex < 0 ? '' : el.options[el.selectedIndex].text;
        if (el.tagName == 'INPUT' || el.tagName == 'TEXTAREA') return el.value;
        var checked = el.querySelector('input:checked');
        if (!checked) return '';
        var label = el.querySelector('label[for="' + checked.id + '"]');
        return label ? label.textContent : checked.value;
    }
    function setValue(el, v) {
        if (!el) return;
        if (el.tagName == 'SELECT' || el.tagName == 'INPUT' || el.tagName == 'TEXTAREA') { el.value = v; return; }
        var inputs = el.querySelectorAll('input');
        for (var i = 0; i < inputs.length; i++) inputs[i].checked = inputs[i].value == v;
    }

    function fragment(col, op, v) {
        if (op == 'like%') return ' and ' + col + " like '" + esc(v) + "%'";
        if (op == 'like') return ' and ' + col + " like '%" + esc(v) + "%'";
        if (op == 'in') return ' and ' + col + ' in (' + v.split(',').map(function (x) { return "'" + esc(x) + "'"; }).join(',') + ')';
        return ' and ' + col + ' ' + op + " '" + esc(v) + "'";
    }

    // 各条件的 where 片段（按 data-con 分字段）与显示文字 "标题,值,标题,值"
    function conditions() {
        var cons = { Con: '' }, texts = [];
        cfg('cons', '').split('|').forEach(function (k) { if (k) cons[k] = ''; });
        all('data-col').forEach(function (el) {
            var holder = el.getAttribute('data-value') ? byId(el.getAttribute('data-value')) : el;
            var v = value(holder);
            if (v === '' || v == '-1' || (holder != el && value(el) === '')) return;
            var field = el.getAttribute('data-con') || 'Con';
            cons[field] = (cons[field] || '') + fragment(el.getAttribute('data-col'), el.getAttribute('data-op') || '=', v + (el.getAttribute('data-suffix') || ''));
            texts.push(el.getAttribute('data-label') || el.id, text(el));
        });
        return { cons: cons, text: texts.join(',') };
    }

    function hidden(name, id) { return value(byId(cfg(name, id))); }
    function hospital() { return hidden('hospital', 'Hidden_HospitalID'); }
    function subsys() { return hidden('subsys', 'Hidden_SubSysId'); }
    function statid() { return hidden('statid', 'Hidden_SStatID'); }
    function page() {
        var o = window;
        cfg('class', '').split('.').forEach(function (n) { o = o && o[n]; });
        return o;
    }
    function check(res) {
        if (res && res.error) { alert(res.error.Message); return null; }
        return res ? res.value : null;
    }

    function run() {
        var c = conditions(), prefix = cfg('prefix', 'tb_Form_');
        var f = document.createElement('form');
        f.method = 'post';
        f.action = cfg('show', '');
        function add(name, v) {
            var i = document.createElement('input');
            i.type = 'hidden'; i.name = name; i.value = v;
            f.appendChild(i);
        }
        add(prefix + 'Stitle', value(stat('Stitle')));
        add(prefix + 'HospitalID', hospital());
        for (var k in c.cons) add(prefix + k, c.cons[k]);
        add(prefix + 'SItem', value(stat('SItem')));
        add(prefix + 'Group', value(stat('Group')) || 'no');
        add(prefix + cfg('text', 'StrCondition'), c.text);
        add('h_itemName', text(stat('SItem')));
        add('h_groupName', text(stat('Group')));
        all('data-form').forEach(function (el) { add(el.getAttribute('data-form'), value(el)); });
        document.body.appendChild(f);
        var progress = byId('UCProgress');
        if (progress) progress.style.display = '';
        f.submit();
    }

    function name() {
        var n = value(stat('SItemID'));
        if (!n) alert('请输入统计名称');
        return n;
    }

    function save() {
        var n = name();
        if (!n) return;
        var c = conditions();
        var ok = check(page().Insert_G_S_Stat_User(subsys(), statid(), n, value(stat('Stitle')), '', c.cons.Con,
            value(stat('Group')) || 'no', value(stat('SItem')), hospital()));
        if (ok) {
            var list = stat('Presets');
            if (list) { list.options.add(new Option(n, n)); list.value = n; }
            alert('已保存');
        } else if (ok === false) {
            alert('统计名称已存在');
        }
    }

    function update() {
        var n = name();
        if (!n) return;
        var c = conditions(), group = value(stat('Group')) || 'no', item = value(stat('SItem'));
        var args = [subsys(), statid(), n, value(stat('Stitle')), '', c.cons.Con];
        args = args.concat(cfg('update', 'U1') == 'U2' ? [item, group] : [group, item]);
        args.push(hospital());
        if (check(page().Update_G_S_Stat_User.apply(null, args))) alert('已修改');
    }

    function remove() {
        var list = stat('Presets'), n = value(list) || value(stat('SItemID'));
        if (!n || !confirm('删除统计“' + n + '”？')) return;
        if (check(page().Delete_G_S_Stat_User(subsys(), statid(), n, hospital()))) {
            for (var i = list ? list.options.length - 1 : -1; i >= 0; i--) if (list.options[i].value == n) list.remove(i);
        }
    }

    // 读取保存的统计：标题、名称、项目、分组，并由 where 片段还原各条件
    function load() {
        var n = value(stat('Presets'));
        if (!n) return;
        var rows = check(page().Get_G_S_Stat_User(subsys(), statid(), n, hospital()));
        if (!rows || !rows.length) return;
        var row = {};
        for (var k in rows[0]) row[k.toLowerCase()] = rows[0][k] == null ? '' : String(rows[0][k]);
        setValue(stat('Stitle'), row.stitle);
        setValue(stat('SItemID'), row.sitemid);
        setValue(stat('SItem'), row.sorder);
        setValue(stat('Group'), row.sgroup);
        var where = row.swhere;
        all('data-col').forEach(function (el) {
            var holder = el.getAttribute('data-value') ? byId(el.getAttribute('data-value')) : el;
            var op = el.getAttribute('data-op') || '=';
            var head = ' and ' + el.getAttribute('data-col') + ' ' + (op.indexOf('like') == 0 ? 'like' : op) + " '";
            var at = where.indexOf(head), v = '';
            if (at >= 0) {
                var m = /^((?:[^']|'')*)'/.exec(where.substring(at + head.length));
                if (m) v = m[1].replace(/''/g, "'").replace(/%/g, '');
                var suffix = el.getAttribute('data-suffix');
                if (suffix && v.slice(-suffix.length) == suffix) v = v.slice(0, -suffix.length);
            }
            setValue(holder, v);
            if (holder != el) setValue(el, v);
        });
    }

    window.addEventListener('load', function () {
        all('data-setcol').forEach(function (el) {
            var input = el.querySelector('input') || el;
            function set() {
                if (input.type == 'radio' && !input.checked) return;
                var col = el.getAttribute('data-column') || el.value;
                el.getAttribute('data-setcol').split('|').forEach(function (id) { byId(id).setAttribute('data-col', col); });
            }
            el.addEventListener('change', set);
            set();
        });
        var list = stat('Presets'), pre = root() && cfg('sitem', '');
        if (list) list.addEventListener('change', load);
        if (list && pre) { list.value = pre; load(); }
    });

    return { run: run, save: save, update: update, remove: remove, load: load, conditions: conditions };
})();
