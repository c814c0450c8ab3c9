/*
 * Reads and updates the links between an equipment mark and its origin factories. Lookups return
 * an empty list for a null mark and match on the mark's Id. The search overload reads DbSetView
 * with dynamic filters and sorting, falling back to the given EquipmentMark.Name sort string. The
 * override reads DbSet and loads each origin factory. SetDefault only changes loaded entities and
 * calls no save itself.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Common.ExtensionMethods;
using IS.DaldeNia.Platform.Core.Data.Infrastructure;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Equipment
{
  public class EquipmentMarkOriginFactoryWebDAO : EquipmentMarkOriginFactoryDAO
  {
    public EquipmentMarkOriginFactoryWebDAO(UnitOfWork context) : base(context)
    {
    }

    public List<EquipmentMarkOriginFactory> Get(EquipmentMark EquipmentMark, Dictionary<string, SearchItem> searchDictionary, Dictionary<string, string> searchTypeDictionary, string sort)
    {
        if (EquipmentMark == null)
        {
            return new List<EquipmentMarkOriginFactory>();
        }

      return DbSetView.Where(x => x.EquipmentMark.Id == EquipmentMark.Id).
        WhereDynamic(searchDictionary, searchTypeDictionary).OrderDynamic(sort, "EquipmentMark.Name:false").ToList();
    }

    /// <summary>
    /// Clears IsDefault on every link of markId that has it, then sets it on markOriginFactoryId,
    /// so one link of that mark ends up flagged.
    /// </summary>
    public void SetDefault(long markOriginFactoryId, long markId)
    {
      foreach (var cm in DbSet.Include(x => x.EquipmentMark).Include(x => x.EquipmentOriginFactory).Where(x => x.EquipmentMark.Id == markId && x.IsDefault).ToList())
      {
        cm.IsDefault = false;
      }

      // Single throws when no row, or more than one row, has this Id.
      DbSet.Include(x => x.EquipmentMark).Include(x => x.EquipmentOriginFactory).Single(x => x.Id == markOriginFactoryId).IsDefault = true;
    }
    public override List<EquipmentMarkOriginFactory> Get(EquipmentMark equipmentMark)
    {
        if (equipmentMark == null)
        {
            return new List<EquipmentMarkOriginFactory>();
        }

        return DbSet.Where(x => x.EquipmentMark.Id == equipmentMark.Id).Include(x => x.EquipmentOriginFactory).ToList();
    }
  }
}
