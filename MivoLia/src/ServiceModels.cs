namespace MivoLia
{
    // Request and response types of the service that the plugin passes through the clients but whose
    // members it never reads or writes.

    public class AdjustmentParameterNames
    {
    }

    /// <summary>
    /// None of these types declares members, so Equals and GetHashCode are the object defaults: two
    /// separately created instances are never equal, even when both serialise to the same JSON.
    /// </summary>
    public class AdjustmentParameters
    {
    }

    /// <summary>
    /// When Json.NET serialises a type with no public members, it writes an empty object, {}. Any
    /// properties in incoming JSON are dropped on reading.
    /// </summary>
    public class AnalyticsRequestModel
    {
    }

    public class AnalyticsSettings
    {
    }

    public class CheckSupplierPossibleElevatorsModel
    {
    }

    public class ContacUltraShortModel
    {
    }

    public class ContractAssignedContactModel
    {
    }

    /// <summary>
    /// ContractAssignedContactModelBase is a separate empty type. No type in this file inherits
    /// from it, so it cannot stand in for ContractAssignedContactModel.
    /// </summary>
    public class ContractAssignedContactModelBase
    {
    }

    public class ContractAssignedContactNewMode
    {
    }

    public class CopyModel
    {
    }

    public class CreateContactModel
    {
    }

    public class CreateElevatorGroupModel
    {
    }

    public class CreateNewUserModel
    {
    }

    public class DPCOAPICallBackUrlModel
    {
    }

    public class DPCOAPIClientModel
    {
    }

    public class DPCOAPIRequestSecretsModel
    {
    }

    public class DPConnectedAPIAllowedModel
    {
    }

    public class DPConnectedAPICahngeAllowedModel
    {
    }

    public class DPConnectedAPIChangeModel
    {
    }

    public class DPConnectedAPIModel
    {
    }

    public class DPConnectedAPINewModel
    {
    }

    public class DPWLAssignedEAContractModel
    {
    }

    public class DPWLIFrameDomainModel
    {
    }

    public class DPWhiteLabelChangeModel
    {
    }

    public class DPWhiteLabelModel
    {
    }

    public class DPWhiteLabelNewModel
    {
    }

    public class DPWhiteLabelSkinningModel
    {
    }

    public class DialogSettings
    {
    }

    public class DownloadSheetGroupModel
    {
    }

    public class EAAnalyticsModel
    {
    }

    public class EACouponModel
    {
    }

    public class EAESMRevisionConfigurationSettings
    {
    }

    public class EAESMRevisionModel
    {
    }

    public class EAESMRevisionModelBase
    {
    }

    public class EAESMRevisionNewModel
    {
    }

    public class EAESMRevisionZipModel
    {
    }

    public class EAESMRevisionZipModelBase
    {
    }

    public class EAESMRevisionZipNewModel
    {
    }

    public class EAElevatorGroupCreateEx
    {
    }

    public class EAElevatorGroupInfoEx
    {
    }

    public class EAElevatorGroupNewModel
    {
    }

    public class EAElevatorUnitNewModel
    {
    }

    public class EAElevatorUnitsNewModel
    {
    }

    public class EAFloorLevelsModel
    {
    }

    public class EAFolderChangeModel
    {
    }

    public class EAFolderModel
    {
    }

    public class EALd3TemplateModel
    {
    }

    public class EAPossibleESMModel
    {
    }

    public class EAPossibleSupportedStandardModel
    {
    }

    public class EASiteBuildingSettings
    {
    }

    public class EaContractAssignedSalesRepChangeModel
    {
    }

    public class EaContractAssignedSalesRepModel
    {
    }

    public class EaContractAssignedSalesRepNewModel
    {
    }

    public class EaContractAssignedSalesRepShowModel
    {
    }

    public class EaContractAssignedSalesRepSuppliersModel
    {
    }

    public class EaFeatureModel
    {
    }

    public class ElevatorSupplierModel
    {
    }

    public class ElevatorSupplierModelBase
    {
    }

    public class ElevatorSupplierModelNew
    {
    }

    public class FeatureModel
    {
    }

    public class FolderAssignedContactModel
    {
    }

    public class FolderAssignedContactNewMode
    {
    }

    public class FolderMoveModel
    {
    }

    public class GeoData
    {
    }

    public class NewDescriptionModel
    {
    }

    public class NewTitleModel
    {
    }

    /// <summary>
    /// OAuth2APIToken holds no fields, so an instance keeps nothing of a token response.
    /// </summary>
    public class OAuth2APIToken
    {
    }

    public class ResetPasswordModel
    {
    }

    public class SalesRepsFilterModel
    {
    }

    public class SaveDialogSettingsModel
    {
    }

    public class SaveDoorFrontOptionsModel
    {
    }

    public class SaveElevatorUnitSettingsModel
    {
    }

    public class SheetGroupModel
    {
    }

    public class SheetGroupParameters
    {
    }

    public class State
    {
    }

    public class SubscriptionPreviewUpdateModel
    {
    }

    public class SubscriptionUpdateModel
    {
    }

    public class TableSortingModel
    {
    }

    public class TransactionsModel
    {
    }

    public class TranslationModel
    {
    }

    public class TrashModel
    {
    }

    public class TrashModelBase
    {
    }

    public class TweakResponses
    {
    }

    public class UrlModel
    {
    }

    public class UserChangePasswordModel
    {
    }

    public class UserFiltersModel
    {
    }

    public class UserModel
    {
    }

    public class UserModelBase
    {
    }

    public class WizardPossibleSupplierModels
    {
    }

    public class WizardPossibleSuppliers
    {
    }

    /// <summary>
    /// BimFamilyTemplate names no values. Its default is 0, and any int can still be cast to it,
    /// though such values print as the plain number.
    /// </summary>
    public enum BimFamilyTemplate
    {
    }
}
