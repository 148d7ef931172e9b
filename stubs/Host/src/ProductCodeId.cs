// Stand-in for the ERP host's product code type, under the namespace that WF_EBIE
// src/ALTETOR/BussLogic/AppContext.cs names; AppContext only keeps a value of it and casts it to
// int, so it needs no members.
namespace ABS.WAPRO
{
    public enum ProductCodeId
    {
    }
}
