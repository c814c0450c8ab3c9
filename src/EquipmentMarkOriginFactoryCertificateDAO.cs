/*
 * Manages the links between a mark's origin-factory entry and an equipment certificate. DbSetView
 * eagerly loads the certificate, factory and mark for the read methods. Add refuses a pair that
 * Exists already finds. AddCertificateToMarkOriginFactoryCertificate reloads both ends by id
 * through their own DAOs on the same unit of work before adding and saving. CheckNotInUse reports
 * whether any equipment points at a link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using System.Data.Entity;

namespace IS.DaldeNia.DAL.Equipment
{
    public class EquipmentMarkOriginFactoryCertificateDAO : AbstractDAO<EquipmentMarkOriginFactoryCertificate>
    {
        #region ctor

        public EquipmentMarkOriginFactoryCertificateDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        #endregion

        #region DbSetView

        protected override IQueryable<EquipmentMarkOriginFactoryCertificate> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.EquipmentCertificate)
                    .Include(x => x.EquipmentMarkOriginFactory.EquipmentOriginFactory)
                    .Include(x => x.EquipmentMarkOriginFactory.EquipmentMark);
            }
        }

        #endregion

        public EquipmentMarkOriginFactoryCertificate GetOnMarkOriginFactoryAndCertificate(long markOriginFactoryId, long certificate)
        {
            // This uses DbSet rather than DbSetView, so related entities are not eagerly loaded.
            // Single throws when no link, or more than one link, matches the pair.
            return DbSet.Single(x => x.EquipmentMarkOriginFactory.Id == markOriginFactoryId && x.EquipmentCertificate.Id == certificate);
        }

        /// <summary>
        /// Получить список сертификатов по заводу-изготовителю марки
        /// </summary>
        /// <param name="markOriginFactory"></param>
        /// <returns></returns>
        public virtual List<EquipmentMarkOriginFactoryCertificate> Get(EquipmentMarkOriginFactory markOriginFactory)
        {
            // A null factory yields an empty list rather than an exception. Otherwise only links
            // whose certificate is active are returned, with the certificate center also loaded.
            if (markOriginFactory == null)
            {
                return new List<EquipmentMarkOriginFactoryCertificate>();
            }
            return DbSetView.Include(x=>x.EquipmentCertificate.EquipmentCertificateCenter).Where(x => x.EquipmentMarkOriginFactory.Id == markOriginFactory.Id && x.EquipmentCertificate.IsActive).ToList();
        }

        public void AddCertificateToMarkOriginFactoryCertificate(EquipmentCertificate cer, EquipmentMarkOriginFactoryCertificate mofc)
        {
            EquipmentCertificateDAO cerDAO = new EquipmentCertificateDAO(_unitOfWork);
            EquipmentMarkOriginFactoryDAO mofDAO = new EquipmentMarkOriginFactoryDAO(_unitOfWork);
            // Both ends are replaced by entities fetched by id through DAOs built on the same
            // _unitOfWork. A null cer, or a mofc with no EquipmentMarkOriginFactory, fails here.
            // If Add finds the pair already present, it adds nothing, yet SaveChanges still runs.
            mofc.EquipmentCertificate = cerDAO.GetById(cer.Id);
            mofc.EquipmentMarkOriginFactory = mofDAO.GetById(mofc.EquipmentMarkOriginFactory.Id);
            this.Add(mofc);
            _unitOfWork.SaveChanges();
        }

        public bool Exists(EquipmentCertificate cer, EquipmentMarkOriginFactory mof)
        {
            return DbSetView.Where(x => x.EquipmentMarkOriginFactory.Id == mof.Id && x.EquipmentCertificate.Id == cer.Id).Count() > 0;
        }

        public override EquipmentMarkOriginFactoryCertificate Add(EquipmentMarkOriginFactoryCertificate entity)
        {
            // Exists reads the ids of the entity's own certificate and factory, so both must be
            // set. For a duplicate pair, nothing is added and null is returned.
            if (!Exists(entity.EquipmentCertificate, entity.EquipmentMarkOriginFactory))
            {
                return base.Add(entity);
            }
            return null;
        }

        public bool CheckNotInUse(long id)
        {
            // Returns true when no equipment row references this link id; as soon as any equipment
            // uses the link, it returns false.
            return !_unitOfWork.DbSet<Core.Data.Equipment>().Any(x => x.EquipmentMarkOriginFactoryCertificate.Id == id);
        }
    }
}
