using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace EVBERO.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(Resources.resourceMan, null))
                {
                    ResourceManager resourceManager = new ResourceManager("EVBERO.Properties.Resources", typeof(Resources).Assembly);
                    Resources.resourceMan = resourceManager;
                }
                return Resources.resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return Resources.resourceCulture;
            }
            set
            {
                Resources.resourceCulture = value;
            }
        }

        internal static string IDS_AddBlockButtonTooltip
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_AddBlockButtonTooltip", Resources.resourceCulture);
            }
        }

        internal static string IDS_AddToblock_CantAddMyself
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_AddToblock_CantAddMyself", Resources.resourceCulture);
            }
        }

        internal static string IDS_AddToBlock_OnlyBlockIsValidForThisOperation
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_AddToBlock_OnlyBlockIsValidForThisOperation", Resources.resourceCulture);
            }
        }

        internal static string IDS_AddToBlock_PromptForBlock
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_AddToBlock_PromptForBlock", Resources.resourceCulture);
            }
        }

        internal static string IDS_AddToBlock_PromptForEntities
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_AddToBlock_PromptForEntities", Resources.resourceCulture);
            }
        }

        internal static string IDS_BCountTooltip
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_BCountTooltip", Resources.resourceCulture);
            }
        }

        internal static string IDS_Block
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_Block", Resources.resourceCulture);
            }
        }

        internal static string IDS_BlockReplace_Caption
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_BlockReplace_Caption", Resources.resourceCulture);
            }
        }

        internal static string IDS_BlockReplace_Question
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_BlockReplace_Question", Resources.resourceCulture);
            }
        }

        internal static string IDS_BMLicenseExpired
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_BMLicenseExpired", Resources.resourceCulture);
            }
        }

        internal static string IDS_BMLicenseExpiring
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_BMLicenseExpiring", Resources.resourceCulture);
            }
        }

        internal static string IDS_Cancel
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_Cancel", Resources.resourceCulture);
            }
        }

        internal static string IDS_ChangeBasePointTooltip
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_ChangeBasePointTooltip", Resources.resourceCulture);
            }
        }

        internal static string IDS_Count
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_Count", Resources.resourceCulture);
            }
        }

        internal static string IDS_CreateBlockButtonTooltip
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_CreateBlockButtonTooltip", Resources.resourceCulture);
            }
        }

        internal static string IDS_CreateBlockPrefix
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_CreateBlockPrefix", Resources.resourceCulture);
            }
        }

        internal static string IDS_DynamicColumnLabel
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_DynamicColumnLabel", Resources.resourceCulture);
            }
        }

        internal static string IDS_Explodable_ColumnLabel
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_Explodable_ColumnLabel", Resources.resourceCulture);
            }
        }

        internal static string IDS_ExplodeBlockButtonTooltip
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_ExplodeBlockButtonTooltip", Resources.resourceCulture);
            }
        }

        internal static string IDS_ExtraExplodeTooltip
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_ExtraExplodeTooltip", Resources.resourceCulture);
            }
        }

        internal static string IDS_Failed_On_NotUniformScaledBlock
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_Failed_On_NotUniformScaledBlock", Resources.resourceCulture);
            }
        }

        internal static string IDS_FilterTooltip
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_FilterTooltip", Resources.resourceCulture);
            }
        }

        internal static string IDS_ForceColor_PromptForBlock
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_ForceColor_PromptForBlock", Resources.resourceCulture);
            }
        }

        internal static string IDS_Name_ColumnLabel
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_Name_ColumnLabel", Resources.resourceCulture);
            }
        }

        internal static string IDS_Overwrite
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_Overwrite", Resources.resourceCulture);
            }
        }

        internal static string IDS_PurgeTooltip
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_PurgeTooltip", Resources.resourceCulture);
            }
        }

        internal static string IDS_RemoveBlockButtonTooltip
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_RemoveBlockButtonTooltip", Resources.resourceCulture);
            }
        }

        internal static string IDS_RemoveFromBlock_PromptForBlock
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_RemoveFromBlock_PromptForBlock", Resources.resourceCulture);
            }
        }

        internal static string IDS_RemoveFromBlock_PromptForEntities
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_RemoveFromBlock_PromptForEntities", Resources.resourceCulture);
            }
        }

        internal static string IDS_Replace
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_Replace", Resources.resourceCulture);
            }
        }

        internal static string IDS_ResetBasePoint_PromptForPoint
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_ResetBasePoint_PromptForPoint", Resources.resourceCulture);
            }
        }

        internal static string IDS_ResetBasePoint_SelectBlockPrompt
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_ResetBasePoint_SelectBlockPrompt", Resources.resourceCulture);
            }
        }

        internal static string IDS_ResetBasePoint_SelectBlockReject
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_ResetBasePoint_SelectBlockReject", Resources.resourceCulture);
            }
        }

        internal static string IDS_ResetBasePoint_SelectOneBlock
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_ResetBasePoint_SelectOneBlock", Resources.resourceCulture);
            }
        }

        internal static string IDS_ScaleX
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_ScaleX", Resources.resourceCulture);
            }
        }

        internal static string IDS_ScaleY
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_ScaleY", Resources.resourceCulture);
            }
        }

        internal static string IDS_ScaleZ
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_ScaleZ", Resources.resourceCulture);
            }
        }

        internal static string IDS_SelectEntitiesToBlock
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_SelectEntitiesToBlock", Resources.resourceCulture);
            }
        }

        internal static string IDS_SelectEntitiesToExplode
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_SelectEntitiesToExplode", Resources.resourceCulture);
            }
        }

        internal static string IDS_TabDefinition_Label
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_TabDefinition_Label", Resources.resourceCulture);
            }
        }

        internal static string IDS_TabReferences_Label
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_TabReferences_Label", Resources.resourceCulture);
            }
        }

        internal static string IDS_TagString
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_TagString", Resources.resourceCulture);
            }
        }

        internal static string IDS_TextString
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_TextString", Resources.resourceCulture);
            }
        }

        internal static string IDS_XRefToRelativeTooltip
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_XRefToRelativeTooltip", Resources.resourceCulture);
            }
        }

        internal static string IDS_ZoomButtonTooltip
        {
            get
            {
                return Resources.ResourceManager.GetString("IDS_ZoomButtonTooltip", Resources.resourceCulture);
            }
        }

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;
    }
}
