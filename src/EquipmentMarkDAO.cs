/*
 * Reads equipment marks as entities or as EquipmentMarkView rows, and merges duplicate marks into
 * one. The filtered Get builds an inspectorate query, optionally narrows it to a mark group and
 * every group TreeWalker yields beneath it, then copies each result into a view. GetByIds and
 * GetForConcat read view rows plus a count of EquipmentSet rows, for showing marks before a merge.
 * ConcatMarks repoints origin-factory links and equipment from each merged mark to the main one,
 * then deactivates the merged mark.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Domain.Equipment.Views;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Equipment
{
	public class EquipmentMarkDAO : AbstractDAO<EquipmentMark>
	{
		#region Constructor
		public EquipmentMarkDAO(UnitOfWorkBase context)
			: base(context)
		{
		}
		#endregion

		#region Specific queries

		protected override IQueryable<EquipmentMark> DbSetView
		{
			get
			{
				return DbSet
					.Include(x => x.EquipmentMarkGroup)
					.Include(x => x.Inspectorate);
			}
		}

		public List<EquipmentMark> Get(EquipmentOriginFactory originFactory)
		{
			// Keeps a mark when at least one of its EquipmentMarkOriginFactory links points to the
			// given factory.
			return DbSetView.Where(x => x.EquipmentMarkOriginFactory.Where(y => y.EquipmentOriginFactory.Id == originFactory.Id).Any()).ToList();
		}

        public EquipmentMarkView Get(long MarkId)
        {
            // Reads the vwEquipmentMark view; SingleOrDefault gives null when no row has this Id.
            return _unitOfWork.ExecuteQuery<EquipmentMarkView>("SELECT * FROM vwEquipmentMark WHERE Id={0}", MarkId).SingleOrDefault();
        }

		public List<EquipmentMarkView> Get(Inspectorate inspectorate, EquipmentMarkGroup equipmentMarkGroup, bool onlyActive, bool isMain,
			bool centralizedEquipmentMarkReference)
		{
			IEnumerable<EquipmentMark> equipmentMarks;
			// Unlike the certificate DAOs, the non-main, non-centralized case returns the current
			// inspectorate's marks together with those of the inspectorate whose Code is 0.
			if (!isMain)
				if (!centralizedEquipmentMarkReference)
					equipmentMarks = DbSetView.Where(x => (!onlyActive || x.IsActive) && (x.Inspectorate.Id == inspectorate.Id || x.Inspectorate.Code==0)).Include(x => x.EquipmentMarkGroup);
				else
					equipmentMarks = DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Code==0).Include(x => x.EquipmentMarkGroup);
			else if (inspectorate != null)
				equipmentMarks = DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == inspectorate.Id).Include(x => x.EquipmentMarkGroup);
			else
				equipmentMarks = DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Code==0).Include(x => x.EquipmentMarkGroup);

			if (equipmentMarkGroup != null)
			{
				List<long> selectedEquipmentMarkGroupIdList = new List<long>();

				// Group Ids are collected into a list so the Contains call below can be translated
				// into the database query.
				foreach (EquipmentMarkGroup g in TreeWalker.Walk(equipmentMarkGroup, x => x.ChildEquipmentMarkGroup))
				{
					selectedEquipmentMarkGroupIdList.Add(g.Id);
				}

				equipmentMarks = equipmentMarks.Where(x => selectedEquipmentMarkGroupIdList.Contains(x.EquipmentMarkGroup.Id));
			}

			List<EquipmentMarkView> EquipmentMarkViewList = new List<EquipmentMarkView>();

			foreach (EquipmentMark equipmentMark in equipmentMarks.ToList())
			{
				// InspectorateCodeText is parsed with int.Parse, so text that is not an integer
				// throws a FormatException and aborts the whole list.
				EquipmentMarkViewList.Add(new EquipmentMarkView() { Id = equipmentMark.Id, InspectorateCodeText = int.Parse(equipmentMark.InspectorateCodeText), Name = equipmentMark.Name, Mark = equipmentMark.EquipmentMarkGroup.Name });
			}

			return EquipmentMarkViewList;
		}

		#endregion


		public List<EquipmentMarkView> GetByIds(List<long> ids)
		{
			var result = new List<EquipmentMarkView>();
			foreach(var id in ids)
			{
				// Runs one query per id in input order; an id with no view row adds a null entry.
				result.Add(GetForConcat(id));
			}
			return result;
		}
		public EquipmentMarkView GetForConcat(long equipmentMarkId)
		{
			// EquipmentCount is the number of EquipmentSet rows whose EquipmentMark_Id equals this
			// mark.
			var query = @"SELECT vw.*, (Select count(id) From EquipmentSet at where at.EquipmentMark_Id=vw.Id) as EquipmentCount FROM vwEquipmentMark vw WHERE vw.Id={0}";

			return _unitOfWork.ExecuteQuery<EquipmentMarkView>(query,
				equipmentMarkId).SingleOrDefault();
		}

		public void ConcatMarks(List<long> ids, long mainId)
		{
			// The main mark is skipped, so it is neither repointed nor deactivated; e.g. ids
			// {3,5,7} with mainId 5 merges 3 and 7 into 5.
			foreach (var id in ids.Where(id => id != mainId))
			{
				foreach (var markOriginFactory in _unitOfWork.DbSet<EquipmentMarkOriginFactory>().Where(x => x.EquipmentMark.Id == id).ToList())
				{
					markOriginFactory.EquipmentMark =
						 _unitOfWork.DbSet<EquipmentMark>().Where(x => x.Id == mainId).First();
				}
				foreach (var equipment in _unitOfWork.DbSet<Core.Data.Equipment>().Include(e => e.EquipmentMark).Where(x => x.EquipmentMark.Id == id).ToList())
				{
					equipment.EquipmentMark =
						_unitOfWork.DbSet<EquipmentMark>().Where(x => x.Id == mainId).First();
				}
			   // The merged mark is kept but made inactive, and SaveChanges runs once per merged
			   // id, so an earlier id's changes stay saved if a later one fails.
			   GetById(id).IsActive= false;
			   _unitOfWork.SaveChanges();
			}
		}

		public void DeactivateAndCommit(long id)
		{
			try
			{
				// Soft delete: the row stays in place with IsActive false; any failure is rethrown
				// as an ApplicationException with the original as inner exception.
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
