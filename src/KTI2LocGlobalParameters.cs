using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Assets.Scripts.Rules;

/// <summary>
/// This handles adding global parameters for I2Localization. 
/// It does so via proper encapsulation so that prefabs may be loaded independent of a scene, or parametrized via a modding scheme.
/// </summary>
public class KTI2LocGlobalParameters : MonoBehaviour, ILocalizationParamsManager
{
    /// <summary>
    /// The Contains check stops repeated enables from registering twice; LocalizeAll(true) forces
    /// existing texts to resolve the new parameter.
    /// </summary>
    public void OnEnable()
    {
        if (!I2.Loc.LocalizationManager.ParamManagers.Contains(this))
        {
            I2.Loc.LocalizationManager.ParamManagers.Add(this);
            I2.Loc.LocalizationManager.LocalizeAll(true);
        }
    }

    public void OnDisable()
    {
        // Removing a manager that is not registered leaves the list unchanged.
        I2.Loc.LocalizationManager.ParamManagers.Remove(this);
    }

    /// <summary>
    /// Implements I2Localization via parameters: {[MANUAL_VERSION]}
    /// </summary>
    public virtual string GetParameterValue(string ParamName)
    {
        if (string.Equals(ParamName, "MANUAL_VERSION"))
        {
            // Needs RuleManager.Instance to exist when a term containing the parameter is
            // localized.
            return RuleManager.Instance.GetManualVersion();
        }
        // Null for any other parameter name.
        return null;
    }
}
