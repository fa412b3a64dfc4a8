/*
 * Declares platform calls for initialisation, a market action and checking whether a package is
 * installed.
 */
using UnityEngine;

interface ILTPlatform
{
    void Init();

    void GoToMarket();

    bool CheckInstalled(string packageName);
}
