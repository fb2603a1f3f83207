<%@ Control Language="C#" %>
<div id="UCProgress" class="UCProgress" style="display:none">正在统计，请稍候……</div>
