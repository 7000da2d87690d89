/*
 * Client settings that SetMultiServiceParams serializes. That method overwrites every field, so
 * these constructor defaults (port 7788, 1500, 200) never reach its JSON.
 */
namespace IxraVia.Impl
{
    class ParamClient
    {
        public string sip;
        public int ip;
        public string cn;

        public bool csa;
        public long ttcsa;

        public int rtis;

        public bool slg;

        public ParamClient()
        {
            sip = "";
            ip = 7788;
            cn = "";

            csa = false;
            ttcsa = 1500;

            rtis = 200;

            slg = false;
        }
    }
}
