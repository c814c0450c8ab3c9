/*
 * Declares the lookup of all origin-factory links belonging to one equipment mark.
 */
using System.Collections.Generic;
using IS.DaldeNia.Core.Data;

namespace IS.DaldeNia.DAL.Equipment.Interface
{
  public interface IEquipmentMarkOriginFactoryDAO
  {
    List<EquipmentMarkOriginFactory> Get(EquipmentMark equipmentMark);
  }
}
