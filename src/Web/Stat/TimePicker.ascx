<%@ Control Language="C#" Inherits="Stat.TimePicker" %>
<span class="TimePicker">
    时间：<select id="tp_type" onchange="TimePicker.show()">
        <option value="today">今天</option>
        <option value="latestDay">最近一天</option>
        <option value="latestWeek">最近一周</option>
        <option value="latestMonth">最近一月</option>
        <option value="customDateByDay">某一天</option>
        <option value="custom">自定义</option>
    </select>
    <input id="tp_start" type="datetime-local" />
    <span id="tp_to">至 <input id="tp_end" type="datetime-local" /></span>
    <input type="button" value="确定" onclick="TimePicker.go()" />
</span>
<script type="text/javascript">
    // The range the host page reads (TimePicker.GetTimeRange): query string type, start, end.
    var TimePicker = {
        el: function (id) { return document.getElementById(id); },
        query: function () {
            var q = 'type=' + TimePicker.el('tp_type').value;
            if (TimePicker.el('tp_start').value) q += '&start=' + encodeURIComponent(TimePicker.el('tp_start').value.replace('T', ' '));
            if (TimePicker.el('tp_end').value) q += '&end=' + encodeURIComponent(TimePicker.el('tp_end').value.replace('T', ' '));
            return q;
        },
        go: function () { location.search = '?' + TimePicker.query(); },
        show: function () {
            var type = TimePicker.el('tp_type').value;
            TimePicker.el('tp_start').style.display = type == 'custom' || type == 'customDateByDay' ? '' : 'none';
            TimePicker.el('tp_to').style.display = type == 'custom' ? '' : 'none';
        }
    };
    (function () {
        var q = new URLSearchParams(location.search);
        TimePicker.el('tp_type').value = q.get('type') || (q.get('start') ? 'custom' : 'latestDay');
        if (q.get('start')) TimePicker.el('tp_start').value = q.get('start').replace(' ', 'T').substr(0, 16);
        if (q.get('end')) TimePicker.el('tp_end').value = q.get('end').replace(' ', 'T').substr(0, 16);
        TimePicker.show();
    })();
</script>
