/*
 * 采购发票统计、药品付款统计的查询页公用脚本。
 * 统计定义（名称、标题、统计项目、分组，及页面给出的汇总列与表）经 Stat_Drug_Handler_______.ashx 保存（Flag=1）、删除（2）、读取（3）；
 * “统计”取所选统计的 SQL（页面的 AjaxPro 方法 GetItemSQL），把页面条件（Stat.conditions，各控件的 data-col/data-op）放在其中的
 * 条件位置 /*where*\/，以 h_SQL 提交给结果页；“导出”把同一 SQL 交给处理程序（Flag=4）写成表格文件。
 * 页面标记：<div id="Invoice" data-class="Web.Stat.X" data-statid="采购发票" data-show="X_Show.aspx" data-from="表与连接"
 *   data-select="汇总列 |标题|, ..." data-hospital="医院列">，统计项目 sel_Item、分组 sel_Group、名称 txt_ItemName、标题 txt_Title，
 *   保存的统计 drop_Stat，医院 h_HospitalID；有 ddl_C_Date 时以处理程序的日期段（Flag=5）填写起止日期 txt_Start、txt_Stop。
 */
var DrugInvoice = (function () {
    function $(id) { return document.getElementById(id); }
    function cfg(n) { return $('Invoice').getAttribute('data-' + n); }
    function page() {
        var o = window;
        cfg('class').split('.').forEach(function (n) { o = o && o[n]; });
        return o;
    }
    function handler(fields) {
        var x = new XMLHttpRequest(), body = [];
        fields.strSubSysID = 'Drug';
        fields.strStatID = cfg('statid');
        for (var k in fields) body.push(encodeURIComponent(k) + '=' + encodeURIComponent(fields[k]));
        x.open('POST', 'Stat_Drug_Handler_______.ashx', false);
        x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
        x.send(body.join('&'));
        return x.responseText;
    }
    function check(res) {
        if (res.error) { alert(res.error.Message); return null; }
        return res.value;
    }
    function list(selected) {
        var rows = check(page().GetBindItemDt()), l = $('drop_Stat');
        if (!rows) return;
        l.options.length = 1;
        rows.forEach(function (r) { l.options.add(new Option(r.SItemID, r.SItemID)); });
        l.value = selected || '';
    }
    function save() {
        var n = $('txt_ItemName').value;
        if (!n) { alert('请输入统计名称'); return; }
        var r = handler({ Flag: 1, strItemName: n, strTitle: $('txt_Title').value, strSelect: cfg('select'), strFrom: cfg('from'),
            strWhere: ' and ' + cfg('hospital') + " = '" + $('h_HospitalID').value.replace(/'/g, "''") + "'",
            strGroup: $('sel_Group').value, strOrder: $('sel_Item').value });
        if (r != '1') { alert(r); return; }
        list(n);
        alert('已保存');
    }
    function remove() {
        var n = $('drop_Stat').value;
        if (!n || !confirm('删除统计“' + n + '”？')) return;
        var r = handler({ Flag: 2, strItemName: n, strFrom: cfg('from') });
        if (r != '1') alert(r); else list();
    }
    function load() {
        var n = $('drop_Stat').value;
        if (!n) return;
        var rows = JSON.parse(handler({ Flag: 3, strItemName: n })).StockInovice;
        if (!rows || !rows.length) return;
        $('txt_ItemName').value = rows[0].sItemID;
        $('txt_Title').value = rows[0].sTitle || '';
        $('sel_Item').value = rows[0].SOrder;
        $('sel_Group').value = rows[0].sGroup || '';
    }
    function sql() {
        var n = $('drop_Stat').value;
        if (!n) { alert('请选择统计'); return null; }
        var rows = check(page().GetItemSQL(n, $('h_HospitalID').value));
        if (!rows || !rows.length) return null;
        return { title: rows[0].sTitle || n, text: rows[0].SQL.split('/*where*/').join(Stat.conditions().cons.Con) };
    }
    function run() {
        var s = sql();
        if (!s) return;
        var f = document.createElement('form'), i = document.createElement('input');
        f.method = 'post';
        f.action = cfg('show');
        i.type = 'hidden'; i.name = 'h_SQL'; i.value = s.text;
        f.appendChild(i);
        document.body.appendChild(f);
        f.submit();
    }
    function toExcel() {
        var s = sql();
        if (!s) return;
        var r = handler({ Flag: 4, Sql: s.text, TableName: s.title });
        if (r.indexOf('0,') == 0) alert(r.substring(2)); else window.open(r);
    }
    window.addEventListener('load', function () {
        $('drop_Stat').addEventListener('change', load);
        var d = $('ddl_C_Date');
        if (!d) return;
        handler({ Flag: 5 }).split('@').forEach(function (p) {
            var a = p.split('|');
            d.options.add(new Option(a[0], a[1] + '|' + a[2]));
        });
        d.addEventListener('change', function () {
            var a = d.value.split('|');
            $('txt_Start').value = a[0];
            $('txt_Stop').value = a[1];
        });
    });
    return { save: save, remove: remove, load: load, run: run, toExcel: toExcel };
})();
