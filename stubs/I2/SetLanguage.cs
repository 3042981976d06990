// Stand-in for the I2 Localization plug-in's SetLanguage component (not the real library): holds the language a
// button switches to.
using UnityEngine;

namespace I2.Loc
{
    public class SetLanguage : MonoBehaviour
    {
        public string _Language;
    }
}
