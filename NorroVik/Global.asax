<%@ Application Language="C#" Inherits="NorroVik.Global" %>
