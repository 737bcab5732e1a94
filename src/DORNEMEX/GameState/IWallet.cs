/*
 * Integer money balance with add and remove, plus lifetime earnings.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface IWallet {
int GetBalance();
void AddMoney(int amt);
void RemoveMoney(int amt);
int GetTotalEarnings();
}
}
