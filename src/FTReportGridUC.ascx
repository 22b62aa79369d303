<%@ Control Language="C#" Inherits="FTReportGridUC" %>
<div>
    <asp:ImageButton ID="btnExport" runat="server" AlternateText="Export to Excel" OnClick="btnExport_Click" />
    <asp:ImageButton ID="btnEmail" runat="server" AlternateText="Email" OnClick="btnEmail_Click" />
</div>
<asp:GridView ID="gvReport" runat="server" AutoGenerateColumns="true" AllowPaging="true"
    OnRowDataBound="gvReport_RowDataBound" OnPageIndexChanging="gvReport_PageIndexChanging" />
