/*
 * Reads and rewrites the APPLIST table of the SQLite database named by the ConnectionString
 * setting, one ApplicationRecord per row. Load returns rows ordered by page and then number. Save
 * deletes every row and inserts the given records again between one begin and one commit, so only
 * the records passed in remain. Records with a blank path, or a path that leads to no existing
 * file, are left out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using System.Data.SQLite;

namespace CoverStationDX
{
	/// <summary>
	/// データアクセスレイヤ
	/// </summary>
	internal class DataController
	{
		/// <summary>
		/// データベースからキャビネットの内容を取得します。
		/// </summary>
		/// <returns>ApplicationRecordのIList</returns>
		public static IList<ApplicationRecord> Load()
		{
			IList<ApplicationRecord> records = new List<ApplicationRecord>();

			using (SQLiteConnection conn = new SQLiteConnection(Properties.Settings.Default.ConnectionString))
			{
				using(SQLiteCommand command = conn.CreateCommand())
				{
					conn.Open();

					// コマンドにSQL文を設定します。
					command.CommandText = "SELECT PAGE, NUMBER, TITLE, FILEPATH, PARAMETERS, WORKFOLDER FROM " +
						"APPLIST ORDER BY PAGE, NUMBER";

					// コマンドを実行します。
					using(SQLiteDataReader reader = command.ExecuteReader())
					{
						// Fields are read by position, so indexes 0 to 5 must follow the column
						// order of the SELECT above.
						while(reader.Read())
						{
							ApplicationRecord record = new ApplicationRecord();

							record.Page = reader.GetInt32(0);
							record.Number = reader.GetInt32(1);
							record.Title = reader.GetString(2);
							record.FilePath = reader.GetString(3);
							record.Parameters = reader.GetString(4);
							record.WorkingFolder = reader.GetString(5);

							records.Add(record);
						}
					}
				}
			}

			// An empty table gives an empty list, not null.
			return records;
		}

		public static void Save(IList<ApplicationRecord> records)
		{
			using (SQLiteConnection conn = new SQLiteConnection(Properties.Settings.Default.ConnectionString))
			{
				conn.Open();

				using (SQLiteCommand command = new SQLiteCommand("begin", conn))
				{
					// Starts the transaction by hand. The DELETE and every INSERT run on this same
					// command and stay uncommitted until the commit below.
					command.ExecuteNonQuery();

					// テーブルの内容を削除
					command.CommandText = "DELETE FROM APPLIST";
					command.ExecuteNonQuery();

					// The six positional placeholders are filled by the parameters in the order
					// they are added below, not by their names.
					command.CommandText = "INSERT INTO APPLIST (PAGE, NUMBER, TITLE, FILEPATH, PARAMETERS, WORKFOLDER) VALUES(?, ?, ?, ?, ?, ?)";
					command.Parameters.Add("PAGE", System.Data.DbType.Int32);
					command.Parameters.Add("NUMBER", System.Data.DbType.Int32);
					command.Parameters.Add("TITLE", System.Data.DbType.String);
					command.Parameters.Add("FILEPATH", System.Data.DbType.String);
					command.Parameters.Add("PARAMETERS", System.Data.DbType.String);
					command.Parameters.Add("WORKFOLDER", System.Data.DbType.String);

					command.Prepare();

					foreach (ApplicationRecord record in records)
					{
						// A record whose path is empty or only whitespace is dropped instead of
						// saved.
						if (!record.FilePath.Trim().Equals(string.Empty))
						{
							// The existence check uses the path after
							// SpecialFolderConverter.Convert, but the unconverted FilePath is what
							// gets stored.
							if (File.Exists(SpecialFolderConverter.Convert(record.FilePath)))
							{
								// Stored as the record holds them, as Load returns them.
								command.Parameters[0].Value = record.Page.ToString();
								command.Parameters[1].Value = record.Number.ToString();
								command.Parameters[2].Value = record.Title;
								command.Parameters[3].Value = record.FilePath;
								command.Parameters[4].Value = record.Parameters;
								command.Parameters[5].Value = record.WorkingFolder;
								command.ExecuteNonQuery();
							}
						}
					}
				}

				// Commits on a separate command over the same connection, which ends the
				// transaction opened by "begin".
				using (SQLiteCommand tran = new SQLiteCommand("commit", conn))
				{
					tran.ExecuteNonQuery();
				}
			}
		}
	}
}
