/*
 * Builds the search conditions that restrict bug, feature and task list views to a project and a
 * version. Each record kind has a private helper that makes the project part and a public method
 * that copies that part into a new list. The public method then adds a bracketed version pair when
 * a single version is chosen. The three pairs differ only in which read right they check and which
 * metadata fields they use.
 */
using MiveRa.Utils;

namespace MiveRa.BLL
{
	/// <summary>
	/// This class is used to create conditions according to the search fields
	/// </summary>
	public class ConditionBuilder
	{
		public ConditionBuilder()
		{
		}

		/// <summary>
		/// Create conditions based for a bug list view
		/// </summary>
		/// <param name="PrjID"></param>
		/// <param name="UserPrjs"></param>
		/// <param name="metadatas"></param>
		/// <returns></returns>
		private static Conditions CreateProjectConditionsForBug(long PrjID, Projects UserPrjs, MetaDatas metadatas)
		{
			Conditions conditions = new Conditions();

			// Choosing all projects means one condition per project the user holds, each using Or
			// logic, so a record in any of them matches. If no project grants the right, the list
			// comes back empty and adds no project limit.
			if (PrjID == GlobalVars.AllProjectId)
			{
				foreach (Project prj in UserPrjs)
				{
					// Projects without bug read rights are skipped, so their bugs can never appear
					// in the all-projects view.
					if (prj.Role.Right.BugRead)
					{
						Condition cond = new Condition();
						cond.Logic = EnumLogicAndOr.Or;
						cond.ConditionMetaData = metadatas.GetByFieldName(MetaData.BUG_REPORTED_IN_PRJ_FLD);
						cond.Value = prj.ID;
						
						conditions.Add(cond);
					}
				}

				// Brackets go around the Or run only when it has two or more items. For example,
				// with read rights on projects 5 and 9, the result is (Or prj=5, Or prj=9), which
				// forms one group next to any And conditions that follow. A single condition is
				// left without brackets.
				if (conditions.Count > 1)
				{
					conditions[0].Bracket = EnumBracket.Open;
					conditions[conditions.Count-1].Bracket = EnumBracket.Close;
				}
			}
			else
			{
				// When one project is chosen, one explicit Equal condition joined with And is
				// enough.
				Condition cond = new Condition();
				cond.Operator = EnumOperator.Equal;
				cond.Logic = EnumLogicAndOr.And;
				cond.ConditionMetaData = metadatas.GetByFieldName(MetaData.BUG_REPORTED_IN_PRJ_FLD);
				cond.Value = PrjID;

				conditions.Add(cond);
			}

			return conditions;
		}

		/// <summary>
		/// create conditions for a bug list view
		/// </summary>
		/// <param name="PrjID"></param>
		/// <param name="VerID"></param>
		/// <param name="AllVerID"></param>
		/// <param name="UserPrjs"></param>
		/// <param name="metadatas"></param>
		/// <returns></returns>
		public static Conditions CreateProjectVersionForBug(long PrjID, long VerID, long AllVerID, Projects UserPrjs, MetaDatas metadatas)
		{
			Conditions conditions = new Conditions();
			// The project conditions are copied into a fresh list, so the version conditions below
			// are added after them.
			Conditions condsOfPrj = CreateProjectConditionsForBug(PrjID, UserPrjs, metadatas);

			foreach (Condition cond in condsOfPrj)
			{
				conditions.Add(cond);
			}

			// A chosen version adds the group And (version VerID Or version AllVerID). For
			// example, VerID 4 with AllVerID 1 matches records whose reported-in version field
			// holds 4 or 1. When VerID equals AllVerID, no version limit is added at all.
			if (VerID != AllVerID)
			{
				Condition cond = new Condition();
				cond.ConditionMetaData = metadatas.GetByFieldName(MetaData.BUG_REPORTED_IN_VER_FLD);
				cond.Value = VerID;
				cond.Logic = EnumLogicAndOr.And;
				// The Open bracket here and the Close bracket on the next condition keep the Or
				// inside the version group. Without them, the Or would join the whole chain.
				cond.Bracket = EnumBracket.Open;

				conditions.Add(cond);
                
				cond = new Condition();
				cond.ConditionMetaData = metadatas.GetByFieldName(MetaData.BUG_REPORTED_IN_VER_FLD);
				cond.Value = AllVerID;
				cond.Logic = EnumLogicAndOr.Or;
				cond.Bracket = EnumBracket.Close;

				conditions.Add(cond);
			}

			return conditions;
		}

		/// <summary>
		/// Create conditions based for a feature list view
		/// </summary>
		/// <param name="PrjID"></param>
		/// <param name="UserPrjs"></param>
		/// <param name="metadatas"></param>
		/// <returns></returns>
		private static Conditions CreateProjectConditionsForFeature(long PrjID, Projects UserPrjs, MetaDatas metadatas)
		{
			Conditions conditions = new Conditions();

			if (PrjID == GlobalVars.AllProjectId)
			{
				foreach (Project prj in UserPrjs)
				{
					// This is the same rule as for bugs, but it checks the feature read right and
					// uses the request-in-project field.
					if (prj.Role.Right.FeatureRead)
					{
						Condition cond = new Condition();
						cond.Logic = EnumLogicAndOr.Or;
						cond.ConditionMetaData = metadatas.GetByFieldName(MetaData.FEATURE_REQUEST_IN_PRJ_FLD);
						cond.Value = prj.ID;
						
						conditions.Add(cond);
					}
				}

				// The Or run is bracketed only when it holds two or more items, just as in the bug
				// helper.
				if (conditions.Count > 1)
				{
					conditions[0].Bracket = EnumBracket.Open;
					conditions[conditions.Count-1].Bracket = EnumBracket.Close;
				}
			}
			else
			{
				Condition cond = new Condition();
				cond.Operator = EnumOperator.Equal;
				cond.Logic = EnumLogicAndOr.And;
				cond.ConditionMetaData = metadatas.GetByFieldName(MetaData.FEATURE_REQUEST_IN_PRJ_FLD);
				cond.Value = PrjID;

				conditions.Add(cond);
			}

			return conditions;
		}

		/// <summary>
		/// create conditions for a feature list view
		/// </summary>
		/// <param name="PrjID"></param>
		/// <param name="VerID"></param>
		/// <param name="AllVerID"></param>
		/// <param name="UserPrjs"></param>
		/// <param name="metadatas"></param>
		/// <returns></returns>
		public static Conditions CreateProjectVersionForFeature(long PrjID, long VerID, long AllVerID, Projects UserPrjs, MetaDatas metadatas)
		{
			Conditions conditions = new Conditions();
			Conditions condsOfPrj = CreateProjectConditionsForFeature(PrjID, UserPrjs, metadatas);

			foreach (Condition cond in condsOfPrj)
			{
				conditions.Add(cond);
			}

			// This adds the same bracketed version pair as for bugs, on the feature
			// request-in-version field.
			if (VerID != AllVerID)
			{
				Condition cond = new Condition();
				cond.Logic = EnumLogicAndOr.And;
				cond.ConditionMetaData = metadatas.GetByFieldName(MetaData.FEATURE_REQUEST_IN_VER_FLD);
				cond.Value = VerID;
				cond.Bracket = EnumBracket.Open;

				conditions.Add(cond);
                
				cond = new Condition();
				cond.ConditionMetaData = metadatas.GetByFieldName(MetaData.FEATURE_REQUEST_IN_VER_FLD);
				cond.Value = AllVerID;
				cond.Logic = EnumLogicAndOr.Or;
				cond.Bracket = EnumBracket.Close;

				conditions.Add(cond);
			}

			return conditions;
		}

		/// <summary>
		/// Create conditions based for a task list view
		/// </summary>
		/// <param name="PrjID"></param>
		/// <param name="UserPrjs"></param>
		/// <param name="metadatas"></param>
		/// <returns></returns>
		private static Conditions CreateProjectConditionsForTask(long PrjID, Projects UserPrjs, MetaDatas metadatas)
		{
			Conditions conditions = new Conditions();

			if (PrjID == GlobalVars.AllProjectId)
			{
				foreach (Project prj in UserPrjs)
				{
					// For tasks, the right checked is task read, and the field is the task project
					// field.
					if (prj.Role.Right.TaskRead)
					{
						Condition cond = new Condition();
						cond.Logic = EnumLogicAndOr.Or;
						cond.ConditionMetaData = metadatas.GetByFieldName(MetaData.TASK_PRJ_FLD);
						cond.Value = prj.ID;
						
						conditions.Add(cond);
					}
				}

				if (conditions.Count > 1)
				{
					conditions[0].Bracket = EnumBracket.Open;
					conditions[conditions.Count-1].Bracket = EnumBracket.Close;
				}
			}
			else
			{
				Condition cond = new Condition();
				cond.Operator = EnumOperator.Equal;
				cond.Logic = EnumLogicAndOr.And;
				cond.ConditionMetaData = metadatas.GetByFieldName(MetaData.TASK_PRJ_FLD);
				cond.Value = PrjID;

				conditions.Add(cond);
			}

			return conditions;
		}

		/// <summary>
		/// create conditions for a task list view
		/// </summary>
		/// <param name="PrjID"></param>
		/// <param name="VerID"></param>
		/// <param name="AllVerID"></param>
		/// <param name="UserPrjs"></param>
		/// <param name="metadatas"></param>
		/// <returns></returns>
		public static Conditions CreateProjectVersionForTask(long PrjID, long VerID, long AllVerID, Projects UserPrjs, MetaDatas metadatas)
		{
			Conditions conditions = new Conditions();
			Conditions condsOfPrj = CreateProjectConditionsForTask(PrjID, UserPrjs, metadatas);

			foreach (Condition cond in condsOfPrj)
			{
				conditions.Add(cond);
			}

			// The task version pair uses the task version field and the same And-open, Or-close
			// bracketing.
			if (VerID != AllVerID)
			{
				Condition cond = new Condition();
				cond.Logic = EnumLogicAndOr.And;
				cond.ConditionMetaData = metadatas.GetByFieldName(MetaData.TASK_VER_FLD);
				cond.Value = VerID;
				cond.Bracket = EnumBracket.Open;

				conditions.Add(cond);
                
				cond = new Condition();
				cond.ConditionMetaData = metadatas.GetByFieldName(MetaData.TASK_VER_FLD);
				cond.Value = AllVerID;
				cond.Logic = EnumLogicAndOr.Or;
				cond.Bracket = EnumBracket.Close;

				conditions.Add(cond);
			}

			return conditions;
		}
	}	// eof class ConditionBuilder
}
