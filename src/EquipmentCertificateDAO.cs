/*
 * Queries and soft-deletes equipment certificates, with DbSetView loading each one's origin
 * factory, certificate center and inspectorate. One pair of methods selects certificates by origin
 * factory and another by inspectorate through the same flag rules as the certificate-center DAO.
 * DeactivateAndCommit marks a record inactive and saves immediately.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Equipment
{
	public class EquipmentCertificateDAO : AbstractDAO<EquipmentCertificate>
	{
		#region Constructor

		public EquipmentCertificateDAO(UnitOfWorkBase context)
			: base(context)
		{

		}

		#endregion

		public List<EquipmentCertificate> GetCertificateByFactory(EquipmentOriginFactory factory)
		{
			// Matches on factory.Id, so the factory must be non-null, and returns both active and
			// inactive certificates, unlike GetActiveCertificate.
			return DbSetView.Include(x => x.EquipmentCertificateCenter).Where(x => x.EquipmentOriginFactory.Id == factory.Id).ToList();
		}

		#region Specific queries

		protected override IQueryable<EquipmentCertificate> DbSetView
		{
			get
			{
				return DbSet
					.Include(x => x.EquipmentOriginFactory)
					.Include(x => x.EquipmentCertificateCenter)
					.Include(x => x.Inspectorate);
			}
		}

		public List<EquipmentCertificate> GetActiveCertificate(EquipmentOriginFactory currentOriginFactory)
		{
			return DbSetView.Where(x => x.IsActive && x.EquipmentOriginFactory.Id == currentOriginFactory.Id).ToList();
		}

		public List<EquipmentCertificate> GetActive(Inspectorate curretnInsp, bool isMain, bool centralizedMarkReference)
		{
			// The inspectorate filter runs in the database, but IsActive is applied in memory to
			// the list Get already loaded, so inactive rows are read and then dropped.
			return Get(curretnInsp, isMain, centralizedMarkReference).Where(x => x.IsActive).ToList<EquipmentCertificate>();
		}

		public List<EquipmentCertificate> Get(Inspectorate curretnInsp, bool isMain, bool centralizedMarkReference)
		{
			// Same choice as the center DAO: the current inspectorate unless isMain is false with
			// centralizedMarkReference true, or isMain is true with curretnInsp null, in which
			// case the inspectorate with Code 0 is used. No activity filter is applied here.
			if (!isMain)
				if (!centralizedMarkReference)
					return DbSetView.Where(x => x.Inspectorate.Id == curretnInsp.Id)
						   .ToList<EquipmentCertificate>();
				else
					return DbSetView.Where(x => x.Inspectorate.Code == 0)
						   .ToList<EquipmentCertificate>();
			else
				if (curretnInsp != null)
				return DbSetView.Where(x => x.Inspectorate.Id == curretnInsp.Id)
					.ToList<EquipmentCertificate>();
				else
					return DbSetView.Where(x => x.Inspectorate.Code == 0)
						   .ToList<EquipmentCertificate>();
		}

		#endregion

		public void DeactivateAndCommit(long id)
		{
			// Any exception from loading or saving is wrapped in an ApplicationException with the
			// original kept as inner exception.
			try
			{
				var del = GetById(id);
				del.IsActive = false;
				_unitOfWork.SaveChanges();
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Невозможно удалить запись. Вероятно, запись используется другими таблицами.", ex);
			}
		}


	}
}
