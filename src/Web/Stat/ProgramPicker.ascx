<%@ Control Language="C#" Inherits="Stat.ProgramPicker" %>
<div class="ProgramPicker">
    <iewc:TreeView ID="_tvLive" runat="server" />
    <iewc:TreeView ID="_tvVOD" runat="server" />
</div>
<script type="text/javascript">
    // The trees' onexpand: when a catalogue opens, the other open catalogues of that tree close.
    function tv_expand(tree) {
        var li = window.event && window.event.target && window.event.target.parentNode;
        if (!li || !tree.contains(li)) return;
        for (var s = li.parentNode.firstChild; s; s = s.nextSibling) {
            var d = s != li && s.firstChild;
            if (d && d.tagName == 'DETAILS' && d.open) d.open = false;
        }
    }
</script>
