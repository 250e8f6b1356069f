using UnityEngine;

// One puff of chimney smoke. HomeSmoke on the same object animates it and hands it back through
// its end handler (ISmoke.start), so that whoever started the puff can take it back.
public class Smoke : MonoBehaviour
{
}
