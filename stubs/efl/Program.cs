// Stand-in for the licence activation helper that ActivateLicDlg runs as ConstantsDll.efl with
// "1 <email> <key> <product>". Activation asks a licence server, which cannot be had, so the stand-in
// always refuses: it exits with 1, which the dialog reports as "Activation failed" (ConstantsDll.TenTwo),
// whatever it is given. Exit codes 0 (ConstantsDll.TenOneOne), 4 and 6 would mean activated.
static class Program
{
    static int Main(string[] args)
    {
        return 1;
    }
}
