/*
 * Serves as the base for list views: subclasses supply metadata, columns, record counts and
 * deletion, while this class builds the search conditions and the paging. GetSearchConditionSet
 * collects condition groups in a fixed order: project and version, the saved filter loaded through
 * _da, the quick-search keyword conditions, and, when a category is chosen, one category
 * condition. A keyword search splits the text on spaces and adds one Include condition for each
 * word the field can convert, joining these conditions with Or.
 */
using System;
using MiveRa.Utils;
using MiveRa.BLL;



namespace MiveRa.Controller
{
	public abstract class ListViewController : ViewController
	{

		public abstract MiveRa.BLL.MetaDatas SearchCtrlFields { get; }
		public abstract IDNames DisplayedFilters { get; }
		public abstract MiveRa.BLL.MetaData GetCategoryMetaData();

		public abstract MiveRa.BLL.MetaDatas MetaDatas { get; }

		// Get the total number of the records, which meet with the dispayed filter requirement.
		public abstract long GetRecordsCount(MiveRa.BLL.ConditionsSet conditions);
		public abstract bool DeleteRecords(MiveRa.Utils.IDNames ids);

		public abstract MiveRa.UI.GridColumns VisibleColumns { get; }

		public abstract MiveRa.BLL.Conditions CreateProjectVersionConditions(long CurPrjID, long CurVerID);

		public ListViewController()
		{
		}
		
		public virtual MiveRa.BLL.ConditionsSet GetSearchConditionSet( 
															long FilterID, 
															QuickSearchKeyword keyword,
															long CurPrjID, long CurVerID,
															long nCatID)
		{
			MiveRa.BLL.ConditionsSet GroupConditions= new ConditionsSet();
			MiveRa.BLL.Conditions BasicFilterConditons = new Conditions();
			// A filter ID of 0 means no saved filter, and an empty group is added in its place.
			if ( FilterID!=0 )
				BasicFilterConditons = _da.GetFilterConditions( FilterID );
			
			MiveRa.BLL.Conditions KeywordConditions = CreateSearchConditions(keyword);

			MiveRa.BLL.Conditions ProjectVersionConditions = CreateProjectVersionConditions(CurPrjID, CurVerID);
			GroupConditions.Add( ProjectVersionConditions );
			GroupConditions.Add( BasicFilterConditons );
			GroupConditions.Add( KeywordConditions );
			// A category ID of 0 means no category, so no group is added for it.
			if ( nCatID!=0 )
			{
				// Add filter condition based on category.
				MiveRa.BLL.MetaData catMetaData = this.GetCategoryMetaData();
				MiveRa.BLL.Conditions CatCond = new Conditions();
				MiveRa.BLL.Condition CatCondItem = new Condition();
				CatCondItem.ConditionMetaData = catMetaData;
				CatCondItem.Value = nCatID;
				CatCond.Add( CatCondItem );
				CatCond.Logic = EnumLogicAndOr.And;
				GroupConditions.Add( CatCond );
			}
			return GroupConditions;
		}

		/// <summary>
		/// Uses ceiling division. For example, 45 records at 20 per page gives 45 % 20 = 5, so the
		/// result is 2 + 1 = 3 pages, while 40 records gives exactly 2. A RecNumPerPage of 0 throws
		/// DivideByZeroException.
		/// </summary>
		public virtual int GetTotalPageCount( long nTotalRecCount )
		{
			int nRecNumPerPages = _UserState.CurUserOption.RecNumPerPage;
			if ( (nTotalRecCount%nRecNumPerPages) == 0 )
				return (int)nTotalRecCount/nRecNumPerPages;

			return ((int)nTotalRecCount/_UserState.CurUserOption.RecNumPerPage+1);
		}

		public MiveRa.BLL.Categories GetProjectCategories( long nPrjID )
		{
			return DataAccess.GetProjectCategories( nPrjID );
		}
		#region private funcs

		private MiveRa.BLL.Conditions CreateSearchConditions(
													QuickSearchKeyword keyword)
		{
			Conditions conds = new Conditions();
			// A null keyword, and an empty one checked below, both give an empty condition group.
			if ( keyword == null )
				return conds;

			string strKey = keyword.Keyword;
			IDName SearchIn = keyword.SearchInField;

			// if Keyword is empty, ignore the search.
			if ( strKey.Length == 0 )
				return conds;

			// Search in one specific field.
			if ( SearchIn.ID > 0 )
			{
				MetaData SearchMetaData = this.MetaDatas.GetByID( SearchIn.ID );
				AddConditionForKeyword( SearchMetaData, strKey, conds );
			}
			else
			{
				// Search all fields which is visible in search control in this meta data
				MetaDatas SearchCtrlMetaDatas = this.SearchCtrlFields;
				// Removes the first entry before looping so that the 'search in' selector itself
				// is not searched.
				SearchCtrlMetaDatas.RemoveAt( 0 );	// remove first 'search in' meta data.
				foreach ( MetaData metaData in SearchCtrlMetaDatas )
				{
					AddConditionForKeyword( metaData, strKey, conds );
				}
			}

			return conds;
		}

		private void AddConditionForKeyword( MetaData searchMetaData,
											string strKeywords,
											Conditions conds )
		{
			// The limit of 10 yields at most ten parts, and the last part holds the rest of the
			// text. Repeated spaces produce empty parts, which the loop skips.
			string[] keywords = strKeywords.Split( " ".ToCharArray(), 10 ) ;
			Condition condition;
			foreach( string keyword in keywords )
			{
				if ( keyword == string.Empty )
					continue;

				condition = new Condition();
				condition.ConditionMetaData = searchMetaData;
				// A word that can't be converted to the field's type, such as text in a numeric
				// field, is skipped rather than raising an error.
				if ( condition.CanConvert(keyword) == true )
				{
					condition.Value = keyword;
					condition.Operator = EnumOperator.Include;
					// When a second matching word arrives, the first condition is also switched to
					// Or, so all the words form one Or group; a single word keeps its default
					// logic.
					if ( conds.Count>0 )
					{
						conds[0].Logic = EnumLogicAndOr.Or;
						condition.Logic = EnumLogicAndOr.Or;
					}
					conds.Add( condition );
				} 
			}
		}

		/// <summary>
		/// Replaces a pick-list condition's value with the chosen item's ID; conditions of other
		/// types are left as they are.
		/// </summary>
		private void ConvertCondition(Condition cond)
		{
			if ( cond.DataType != EnumDataType.PickList )
				return;

			// convert name to id.
			long nID = cond.PickListValue.ID;
			cond.Value = nID;
		}
		#endregion // private funcs	
	}
}
