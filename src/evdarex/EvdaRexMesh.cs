namespace evdarex
{    /**
     * \ingroup BrivoRix
     * \brief Main class of BrivoRix SDK.
     *
     * %cadex::EvdaRexMesh is the main class of BrivoRix SDK.
     */
    public class EvdaRexMesh
    {
    }
}
