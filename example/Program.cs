// The start: does the host's part (engine and scene) for the debug scene src/test.cs.
// Example URL [BUTTON TITLE]...: sets the scene's server URL, then clicks each button in turn and
// runs frames until its reply has been handled.
using UnityEngine;

test scene = new GameObject("test").AddComponent<test>();
scene._hostname = args[0];
Host.RunFrame();

for(int i = 1; i < args.Length; i++)
{
    Host.Click(args[i]);
    Host.RunUntilIdle(30);
}
