/*
 * Tracks a money balance and a running total of everything ever added, and saves and restores both
 * through a private record.
 */
namespace DORNEMEX.GameState
{
	public interface IWallet
	{
		int GetBalance();
		void AddMoney(int amt);
		void RemoveMoney(int amt);
		int GetTotalEarnings();
	}

    public class Wallet : IWallet, IGameStateSaveable
    {
		int m_total_earnings;
		int m_balance;
		
		public Wallet() { }

		public int GetBalance()
		{
			return m_balance;
		}

		/// <summary>
		/// Earnings grow with every deposit and RemoveMoney never lowers them; adding 100 and
		/// removing 40 leaves a balance of 60 and total earnings of 100.
		/// </summary>
		public void AddMoney(int amt)
		{
			m_balance += amt;
			m_total_earnings += amt;
		}
		
		public void RemoveMoney(int amt)
		{
			// Only the balance changes, and no lower bound is checked here, so it can go below
			// zero.
			m_balance -= amt;
		}


		public int GetTotalEarnings()
		{
			return m_total_earnings;
		}

		#region STATE_SAVEABLE_INTERFACE
		private class WalletSaveable
		{
			public int totalEarnings;
			public int balance;
		}

		public object GetSaveData()
		{
			return new WalletSaveable() { balance = this.m_balance, totalEarnings = this.m_total_earnings };
		}

		public bool NotifyLoad(object data)
		{
			if (data == null)
			{
				return false;
			}

			WalletSaveable w = null;
			if (data is WalletSaveable)
			{
				w = (WalletSaveable)data;
			}
			else
			{
				return false;
			}

			this.m_balance = w.balance;
			this.m_total_earnings = w.totalEarnings;
			return true;
		}
		#endregion STATE_SAVEABLE_INTERFACE
	}
}
