/*
 * Records one change of coins and diamonds, with its kind and its time.
 */
using System;

public class CashTransaction {
	public TRANSACTION_TYPE type;
	public int coinsAmount;
	public int diamondsAmount;
	public DateTime transactionDate;
	public bool exportedToServer;
}
