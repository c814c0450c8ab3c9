/*
 * Manages the entries that tie an equipment mark to an origin factory, one of which per mark can
 * be flagged as default. Read methods go through DbSetView, which eagerly loads the factory and
 * the mark. Add skips a mark-factory pair that Exists already finds.
 * AddEquipmentOriginFactoryToMark reloads the mark and factory by id through their DAOs on the
 * shared unit of work before adding and saving. SetDefault only changes flags on loaded entities
 * and leaves saving to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using System.Data.Entity;
using IS.DaldeNia.DAL.Equipment.Interface;

namespace IS.DaldeNia.DAL.Equipment
{
    public class EquipmentMarkOriginFactoryDAO : AbstractDAO<EquipmentMarkOriginFactory>, IEquipmentMarkOriginFactoryDAO
    {
        
        #region ctor

        public EquipmentMarkOriginFactoryDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        #endregion

        #region DbSetView

        protected override IQueryable<EquipmentMarkOriginFactory> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.EquipmentOriginFactory)
                    .Include(x => x.EquipmentMark);
            }
        }

        #endregion

        public EquipmentMarkOriginFactory GetOnEquipmentOriginFactoryAndEquipmentMark(long equipmentOriginFactoryId, long equipmentMarkId)
        {
            // This reads DbSet without the eager loading of DbSetView. Single throws when the
            // factory-mark pair matches no entry or more than one.
            return DbSet.Single(x => x.EquipmentOriginFactory.Id == equipmentOriginFactoryId && x.EquipmentMark.Id == equipmentMarkId);
        }

        /// <summary>
        /// Получить Завод-изготовитель марки по марке
        /// </summary>
        /// <param name="equipmentMark"></param>
        /// <returns></returns>
        public virtual List<EquipmentMarkOriginFactory> Get(EquipmentMark equipmentMark)
        {
            // A null mark yields an empty list instead of an exception.
            if (equipmentMark == null)
            {
                return new List<EquipmentMarkOriginFactory>();
            }
            return DbSetView.Where(x=> x.EquipmentMark.Id == equipmentMark.Id).ToList();
        }

        public void SetDefault(EquipmentMarkOriginFactory equipmentMarkOriginFactory, EquipmentMark equipmentMark)
        {
            //снимаем по умолчанию с текущего завода
            var EquipmentMarkOriginFactoryOld = DbSet.Where(x => x.EquipmentMark.Id == equipmentMark.Id && x.IsDefault == true)
                .SingleOrDefault();
            // When the mark has no current default, there is nothing to clear, and only the new
            // flag is set below.
            if (EquipmentMarkOriginFactoryOld != null)
            {
                EquipmentMarkOriginFactoryOld.IsDefault = false;
            }
            //ставим по умолчанию новый завод
            var EquipmentMarkOriginFactory = GetById(equipmentMarkOriginFactory.Id);
            EquipmentMarkOriginFactory.IsDefault = true;
        }

        public void AddEquipmentOriginFactoryToMark(EquipmentMark mark, EquipmentMarkOriginFactory mof)
        {
            EquipmentMarkDAO markDAO = new EquipmentMarkDAO(_unitOfWork);
            EquipmentOriginFactoryDAO originFactoryDAO = new EquipmentOriginFactoryDAO(_unitOfWork);
            // The mark and factory are reloaded by id through DAOs sharing _unitOfWork. If Add
            // rejects the pair as a duplicate, nothing is added, but SaveChanges still runs.
            mof.EquipmentMark = markDAO.GetById(mark.Id);
            mof.EquipmentOriginFactory = originFactoryDAO.GetById(mof.EquipmentOriginFactory.Id);
            this.Add(mof);
            _unitOfWork.SaveChanges();
        }

        public bool Exists(EquipmentMark m, EquipmentOriginFactory of)
        {
            return DbSetView.Where(x => x.EquipmentOriginFactory.Id == of.Id 
                    && x.EquipmentMark.Id == m.Id).Count() > 0;
        }

        public override EquipmentMarkOriginFactory Add(EquipmentMarkOriginFactory entity)
        {
            // Exists needs both EquipmentMark and EquipmentOriginFactory set on the entity. A
            // duplicate pair returns null and adds nothing.
            if (!Exists(entity.EquipmentMark, entity.EquipmentOriginFactory))
            {
                return base.Add(entity);
            }
            return null;
        }
    }
}
