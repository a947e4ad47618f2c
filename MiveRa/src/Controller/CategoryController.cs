/*
 * Guards category reads and edits with project checks before passing them to the data access
 * layer. Reads require project access. Add, update and delete require the EditCategory right,
 * taken from the given project for adds and from the current project otherwise.
 */
using MiveRa.DAL;
using MiveRa.BLL;
using MiveRa.Utils;

namespace MiveRa.Controller
{
    public class CategoryController : ViewController
    {
        public CategoryController() : base() { }

        /// <summary>
        /// Get the categories of a project the current user has access to.
        /// </summary>
        /// <param name="PrjID">The ID of the project</param>
        public Categories GetCategories(long PrjID)
        {
            // Admins and the all-projects ID pass; otherwise the project must be in the user's
            // session list.
            if (!HasAccessToProject(PrjID))
                throw new InvalidProjectException();

            return _da.GetProjectCategories(PrjID);
        }

        public bool AddCategory(long PrjID, Category cat)
        {
            // Adds are only allowed into the project currently selected in the session.
            if (UserState.CurProjectID != PrjID)
                throw new InvalidProjectException();

            if (!UserState.GetProjectRight(PrjID).EditCategory)
                throw new PrivilegeException();

            // Only the exact empty string is rejected; a name made of spaces passes.
            if (cat.Name == string.Empty)
                throw new BLLException("Category name cannot be empty.");

            return _da.InsertCategory(PrjID, cat);
        }

        public bool UpdateCategory(Category cat)
        {
            if (!UserState.CurProjectRight.EditCategory)
                throw new PrivilegeException();

            if (cat.Name == string.Empty)
                throw new BLLException("Category name cannot be empty.");

            return _da.UpdateCategory(cat);
        }

        public bool DeleteCategory(long CatID)
        {
            if (!UserState.CurProjectRight.EditCategory)
                throw new PrivilegeException();

            return _da.DeleteCategory(CatID);
        }

        public Category GetCategory(long CatID)
        {
            return _da.GetCategory(CatID);
        }
    }
}
