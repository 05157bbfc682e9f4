// Stand-in for I2.Loc.LocalizationParamsManager (I2 Localization plug-in): {[NAME]} parameter values for its GameObject.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class LocalizationParamsManager : MonoBehaviour, ILocalizationParamsManager
    {
        [SerializeField] private List<string> mParamNames = new List<string>();
        [SerializeField] private List<string> mParamValues = new List<string>();

        public string GetParameterValue(string ParamName)
        {
            int index = mParamNames.IndexOf(ParamName);
            return index >= 0 ? mParamValues[index] : null;
        }

        /// <summary>
        /// Sets or adds the parameter; with localize the Localize component beside it is localized again at once.
        /// </summary>
        public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
        {
            int index = mParamNames.IndexOf(ParamName);
            if (index >= 0)
            {
                mParamValues[index] = ParamValue;
            }
            else
            {
                mParamNames.Add(ParamName);
                mParamValues.Add(ParamValue);
            }
            if (localize)
            {
                Localize localizeComponent = GetComponent<Localize>();
                if (localizeComponent != null)
                {
                    localizeComponent.OnLocalize(true);
                }
            }
        }
    }
}
