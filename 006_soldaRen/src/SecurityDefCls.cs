namespace soldaRen
{
    class SecurityDefCls
    {
    }
}
