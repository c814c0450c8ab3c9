/*
 * Builds an HTML tree of mark groups for an AngularJS view, and reads group depth and single
 * groups with their children from the data context. GetOrderByLevelMarkGroupTree recurses over a
 * flat, preloaded list, matching children by ParentId. It concatenates nested li, ul and div
 * markup with ng-click handlers. GetMaxNestingLevel returns the deepest GroupLevel, and
 * GetByIdWithChildren loads one group together with its child collection.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using System.Net;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Equipment;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;
using System.Data.Entity;

namespace IS.DaldeNia.DAL.Equipment
{
    public class EquipmentMarkGroupWebDAO : EquipmentMarkGroupDAO
    {
        #region Контруктор 
        public EquipmentMarkGroupWebDAO(UnitOfWork context)
            : base(context)
        { }
        #endregion

        /// <summary>
        /// Получить уровни вложенности узлов справочника
        /// </summary>
        /// <returns></returns>

        public string GetOrderByLevelMarkGroupTree(EquipmentMarkGroup parent,
            int level, List<EquipmentMarkGroup> list, EquipmentMarkGroup mainParent, int maxLevel)
        {
            // Once the recursion passes maxLevel the method returns empty markup, so the deeper
            // node renders nothing, not even its own row; with maxLevel 1, a call at level 2
            // leaves its li empty.
            string result = string.Empty;
            if (level > maxLevel)
                return result;

            // Children come from the passed list, not from the database, so only groups present in
            // list are rendered; a node with no matching ParentId gets no ul.
            List<EquipmentMarkGroup> childs = list.Where(x => x.ParentId == parent.Id).ToList();

            // Only the root call wraps itself in a level0 li; deeper calls receive their li from
            // the caller's loop.
            if (level == 0)
                result += "<li class=\"level0\">";

            // A new Guid per row gives each div a unique id, which is also passed to
            // addClassCurrent to mark the clicked row.
            string uid = Guid.NewGuid().ToString();

            // Slots {0} (folder class) and {4} (open marker) are filled only when the group has
            // children. For a leaf, {2} is its own Id and {3} is the mainParent Id, or empty when
            // mainParent is null. For a folder, {2} is empty and {3} is its own Id. Folder or leaf
            // is decided from parent.ChildEquipmentMarkGroup, while the rendered children come
            // from list.
            result += String.Format("<div {7} class=\"derevo-row {6}\" {5}>{4}<a ng-click=\"GetMarkOnGroup('{2}', '{3}')\" {0}>{1}</a>",
                parent.ChildEquipmentMarkGroup.Count > 0 ? "class=\"derevo-folder\"" : string.Empty,
                WebUtility.HtmlEncode(parent.Name),
                parent.ChildEquipmentMarkGroup.Count == 0 ? parent.Id.ToString() : string.Empty,
                parent.ChildEquipmentMarkGroup.Count == 0 ? (mainParent != null ? mainParent.Id.ToString() : string.Empty) : parent.Id.ToString(),
                parent.ChildEquipmentMarkGroup.Count > 0 ? "<a class=\"derevo-marker open\"></a>" : string.Empty,
                String.Format("ng-click=\"addClassCurrent('{0}')\"", uid),
                "selectItem",
                String.Format("id=\"{0}\"", uid));
            result += "</div>";

            if (childs.Count > 0)
                result += "<ul style=\"display: block;\">";

            // Each child is rendered at level + 1 with the current node passed as its mainParent,
            // so a leaf's second click argument is its direct parent's Id.
            foreach (var item in childs)
            {
                result += String.Format("<li class=\"level{0}\">", (level + 1).ToString());
                result += GetOrderByLevelMarkGroupTree(item, level + 1, list, parent, maxLevel);
                result += "</li>";
            }

            if (childs.Count > 0)
                result += "</ul>";

            if (level == 0)
                result += "</li>";
            return result;
        }

        /// <summary>
        /// Получить максимальный уровень вложенности марки
        /// </summary>
        /// <returns></returns>
        public int GetMaxNestingLevel()
        {
            // Max over the nullable GroupLevel gives null when no row has a level, and that null
            // becomes 0.
            return DbSet.Max(x => x.GroupLevel) ?? 0;
        }

        #region Переопределение виртуальных методов контекста данных
        /// <summary>
        /// Предоставление группы марок с дочерними марками по идентификатору узла
        /// </summary>
        /// <param name="id">ID группы</param>
        /// <returns></returns>
        public EquipmentMarkGroup GetByIdWithChildren(long id)
        {
            // Single throws if no group, or more than one group, has this id.
            return DbSetView.Include(x => x.ChildEquipmentMarkGroup).Single(x => x.Id == id);
        }
        #endregion
    }
}
