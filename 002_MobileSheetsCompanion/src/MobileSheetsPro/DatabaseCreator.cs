/*
 * Runs a fixed series of SQL statements against a SQLite database, reading each statement from
 * StringTable by its numeric index and passing it unchanged to ExecSQL. The statements run one
 * after another in the order written, which is not the numeric order of the indices. The whole
 * series runs inside a single transaction. If the caller already has a transaction open, this
 * method joins it. Otherwise it opens its own transaction and commits it once the last statement
 * has run.
 */
namespace MobileSheetsPro
{
	public class DatabaseCreator
	{
		/// <summary>
		/// Expects a database that is already open. When called inside an outer transaction, the
		/// caller remains responsible for committing or rolling back the work done here.
		/// </summary>
		public static void Create(SQLiteDatabase db)
		{
			// Records whether this call opened the transaction itself. Only in that case does it
			// mark the transaction successful and end it, so an outer transaction is never ended
			// early.
			bool flag = false;
			if (!db.InTransaction)
			{
				db.BeginTransaction();
				flag = true;
			}
			// Each index selects one stored statement, and no bind arguments are passed. The
			// sequence is fixed by the listing, not sorted by number: for example, 21425 runs
			// before 20309, which runs before 18522 and 18449.
			db.ExecSQL(StringTable.Get(21425));
			db.ExecSQL(StringTable.Get(20309));
			db.ExecSQL(StringTable.Get(18522));
			db.ExecSQL(StringTable.Get(18449));
			db.ExecSQL(StringTable.Get(18766));
			db.ExecSQL(StringTable.Get(18727));
			db.ExecSQL(StringTable.Get(18839));
			db.ExecSQL(StringTable.Get(19021));
			db.ExecSQL(StringTable.Get(19081));
			db.ExecSQL(StringTable.Get(19302));
			db.ExecSQL(StringTable.Get(19418));
			db.ExecSQL(StringTable.Get(19344));
			db.ExecSQL(StringTable.Get(17615));
			db.ExecSQL(StringTable.Get(17580));
			db.ExecSQL(StringTable.Get(17691));
			db.ExecSQL(StringTable.Get(17876));
			db.ExecSQL(StringTable.Get(18165));
			db.ExecSQL(StringTable.Get(18103));
			db.ExecSQL(StringTable.Get(18189));
			db.ExecSQL(StringTable.Get(18373));
			db.ExecSQL(StringTable.Get(16460));
			db.ExecSQL(StringTable.Get(16398));
			db.ExecSQL(StringTable.Get(16537));
			db.ExecSQL(StringTable.Get(16735));
			db.ExecSQL(StringTable.Get(16864));
			db.ExecSQL(StringTable.Get(16965));
			db.ExecSQL(StringTable.Get(16900));
			db.ExecSQL(StringTable.Get(17091));
			db.ExecSQL(StringTable.Get(17155));
			db.ExecSQL(StringTable.Get(17379));
			db.ExecSQL(StringTable.Get(31833));
			db.ExecSQL(StringTable.Get(31763));
			db.ExecSQL(StringTable.Get(32084));
			db.ExecSQL(StringTable.Get(32054));
			db.ExecSQL(StringTable.Get(32240));
			db.ExecSQL(StringTable.Get(32172));
			db.ExecSQL(StringTable.Get(32496));
			db.ExecSQL(StringTable.Get(32599));
			db.ExecSQL(StringTable.Get(32538));
			db.ExecSQL(StringTable.Get(32731));
			db.ExecSQL(StringTable.Get(30745));
			db.ExecSQL(StringTable.Get(30964));
			db.ExecSQL(StringTable.Get(30891));
			db.ExecSQL(StringTable.Get(31078));
			db.ExecSQL(StringTable.Get(31144));
			db.ExecSQL(StringTable.Get(31244));
			db.ExecSQL(StringTable.Get(31434));
			db.ExecSQL(StringTable.Get(31368));
			db.ExecSQL(StringTable.Get(31727));
			db.ExecSQL(StringTable.Get(31660));
			db.ExecSQL(StringTable.Get(29904));
			db.ExecSQL(StringTable.Get(29844));
			db.ExecSQL(StringTable.Get(30199));
			db.ExecSQL(StringTable.Get(30126));
			db.ExecSQL(StringTable.Get(30552));
			db.ExecSQL(StringTable.Get(30474));
			db.ExecSQL(StringTable.Get(30608));
			db.ExecSQL(StringTable.Get(28740));
			db.ExecSQL(StringTable.Get(28733));
			db.ExecSQL(StringTable.Get(28819));
			db.ExecSQL(StringTable.Get(29012));
			db.ExecSQL(StringTable.Get(29312));
			db.ExecSQL(StringTable.Get(29565));
			db.ExecSQL(StringTable.Get(29624));
			db.ExecSQL(StringTable.Get(27766));
			db.ExecSQL(StringTable.Get(27828));
			db.ExecSQL(StringTable.Get(28042));
			db.ExecSQL(StringTable.Get(28262));
			db.ExecSQL(StringTable.Get(28492));
			db.ExecSQL(StringTable.Get(28460));
			db.ExecSQL(StringTable.Get(28640));
			db.ExecSQL(StringTable.Get(26714));
			db.ExecSQL(StringTable.Get(26812));
			db.ExecSQL(StringTable.Get(26989));
			db.ExecSQL(StringTable.Get(27100));
			db.ExecSQL(StringTable.Get(27160));
			db.ExecSQL(StringTable.Get(27378));
			db.ExecSQL(StringTable.Get(27304));
			db.ExecSQL(StringTable.Get(27491));
			db.ExecSQL(StringTable.Get(25621));
			db.ExecSQL(StringTable.Get(25815));
			db.ExecSQL(StringTable.Get(25912));
			db.ExecSQL(StringTable.Get(26098));
			db.ExecSQL(StringTable.Get(26219));
			db.ExecSQL(StringTable.Get(26155));
			db.ExecSQL(StringTable.Get(26480));
			db.ExecSQL(StringTable.Get(26410));
			db.ExecSQL(StringTable.Get(24697));
			db.ExecSQL(StringTable.Get(24825));
			db.ExecSQL(StringTable.Get(24972));
			db.ExecSQL(StringTable.Get(25157));
			db.ExecSQL(StringTable.Get(25298));
			db.ExecSQL(StringTable.Get(25220));
			// The series continues with lower indices such as 7648 and 7762. No call's result is
			// checked between statements; each one simply follows the previous.
			db.ExecSQL(StringTable.Get(7648));
			db.ExecSQL(StringTable.Get(7762));
			db.ExecSQL(StringTable.Get(8133));
			db.ExecSQL(StringTable.Get(8073));
			db.ExecSQL(StringTable.Get(6174));
			db.ExecSQL(StringTable.Get(6359));
			db.ExecSQL(StringTable.Get(6559));
			db.ExecSQL(StringTable.Get(6744));
			db.ExecSQL(StringTable.Get(6669));
			db.ExecSQL(StringTable.Get(6813));
			db.ExecSQL(StringTable.Get(6987));
			db.ExecSQL(StringTable.Get(5202));
			db.ExecSQL(StringTable.Get(5125));
			db.ExecSQL(StringTable.Get(5604));
			db.ExecSQL(StringTable.Get(5715));
			db.ExecSQL(StringTable.Get(5667));
			db.ExecSQL(StringTable.Get(5777));
			db.ExecSQL(StringTable.Get(6015));
			db.ExecSQL(StringTable.Get(4140));
			db.ExecSQL(StringTable.Get(4787));
			db.ExecSQL(StringTable.Get(4881));
			// When flag is false, every statement above belongs to the caller's outer transaction.
			// They are committed or discarded together with that transaction's other work.
			if (flag)
			{
				// SQLiteDatabase commits on EndTransaction only if SetTransactionSuccessful was
				// called first. Without this call, ending the transaction would roll back all the
				// statements above.
				db.SetTransactionSuccessful();
				db.EndTransaction();
			}
		}
	}
}
