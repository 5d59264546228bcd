/*
 * Test component that joins the room testtest with sendToSelf on and registers TestFunc, so the
 * context-menu Test call also reaches this instance through the server.
 */
using UnityEngine;

public class GenericSocketTester : MonoBehaviour
{
    GenericSocketRPC funcSocket;
    GenericSocket socket;

    private void Start()
    {
        funcSocket = new GenericSocketRPC("testtest", true);
        funcSocket.RegisterFunctions(this);
    }

    [RPCFunc]
    public void TestFunc(int i , string s , float[] vals)
    {
        Debug.Log("TESTFUNC CALLED!!");
        Debug.Log(i);
        Debug.Log(s);
        Debug.Log(vals);
    }

    [ContextMenu("TESTFunc")]
    public void Test()
    {
        funcSocket.CallFunc( "TestFunc", 1, "AAA", new float[]{2,4,5});

    }

}
