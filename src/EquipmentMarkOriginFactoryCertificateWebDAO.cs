/*
 * Reads the certificate links of one mark-origin-factory record, keeping only links whose
 * certificate is active. Both lookups return an empty list for a null factory instead of querying.
 * The search overload reads from DbSetView, eager-loads each certificate with its center, and
 * passes the search and sort arguments to WhereDynamic and OrderDynamic. The override reads from
 * DbSet and loads only the certificate.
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
  public class EquipmentMarkOriginFactoryCertificateWebDAO : EquipmentMarkOriginFactoryCertificateDAO
  {
    public EquipmentMarkOriginFactoryCertificateWebDAO(UnitOfWork context) : base(context)
    {
    }

    public List<EquipmentMarkOriginFactoryCertificate> Get(EquipmentMarkOriginFactory markOriginFactory, string sortString, IDictionary<string, SearchItem> searchBy, IDictionary<string, string> searchByType, string defaultSortBy)
    {
        // Checked first because the filter lambda reads markOriginFactory.Id.
        if (markOriginFactory == null)
        {
            return new List<EquipmentMarkOriginFactoryCertificate>();
        }

        // The fixed factory and active filters run before WhereDynamic, so dynamic search can only
        // narrow that set; ToList runs the query.
        return DbSetView.Include(x => x.EquipmentCertificate.EquipmentCertificateCenter).Where(x => x.EquipmentMarkOriginFactory.Id == markOriginFactory.Id && x.EquipmentCertificate.IsActive).WhereDynamic(searchBy, searchByType).OrderDynamic(sortString, defaultSortBy).ToList();
    }

    public override List<EquipmentMarkOriginFactoryCertificate> Get(EquipmentMarkOriginFactory markOriginFactory)
    {
        if (markOriginFactory == null)
        {
            return new List<EquipmentMarkOriginFactoryCertificate>();
        }

      return DbSet.Where(x => x.EquipmentMarkOriginFactory.Id == markOriginFactory.Id && x.EquipmentCertificate.IsActive).Include(x => x.EquipmentCertificate).ToList();
    }
  }
}
