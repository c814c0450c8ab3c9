/*
 * Reads and soft-deletes certificate-center records, building every query on DbSetView so each
 * center arrives with its Inspectorate loaded. Get chooses an inspectorate filter from two flags,
 * GetActive is Get with the IsActive filter turned on, and DeactivateAndCommit clears IsActive and
 * saves at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using System.Data.Entity;


namespace IS.DaldeNia.DAL.Equipment
{
	public class EquipmentCertificateCenterDAO : AbstractDAO<EquipmentCertificateCenter>
	{
		public EquipmentCertificateCenterDAO(UnitOfWorkBase context)
			: base(context)
		{
		}

		protected override IQueryable<EquipmentCertificateCenter> DbSetView
		{
			get
			{
				return DbSet.Include(x => x.Inspectorate);
			}
		}

		public List<EquipmentCertificateCenter> GetActive(Inspectorate curretnInsp, bool isMain, bool centralizedMarkReference)
		{
			return Get(curretnInsp, isMain, centralizedMarkReference, true).ToList();
		}

		public List<EquipmentCertificateCenter> Get(Inspectorate curretnInsp, bool isMain, bool centralizedMarkReference, bool onlyActive = false)
		{
			// Rows come from the current inspectorate or from the one whose Code is 0: isMain
			// false with centralizedMarkReference true, or isMain true with a null curretnInsp,
			// gives the Code 0 rows. When onlyActive is false, the first term is true for every
			// row.
			if (!isMain)
				if (!centralizedMarkReference)
					return DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id)
						   .ToList<EquipmentCertificateCenter>();
				else
					return DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Code == 0)
						   .ToList<EquipmentCertificateCenter>();
			else
				if (curretnInsp != null)
				return DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id)
					.ToList<EquipmentCertificateCenter>();
				else
					return DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Code == 0)
						   .ToList<EquipmentCertificateCenter>();
		}

		public void DeactivateAndCommit(long id)
		{
			// Any failure while loading or saving is rethrown as an ApplicationException with a
			// fixed message and the original as inner exception.
			try
			{
				var del = GetById(id);
				del.IsActive = false;
				_unitOfWork.SaveChanges();
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Невозможно деактивировать запись. Вероятно, запись используется другими таблицами.", ex);
			}
		}
	}
}
