/*
 * Every public method either reads the shared ModelCache and TemplateCache directly or builds a
 * fresh use case object and forwards the call to it, so no per-call state is kept on this class.
 * Because ModelCache is shared, a change made through one use case is seen by all the others.
 * Constructing a CreateModel adds a default Airplane setup when the cache is empty, so any create
 * call here can store one extra setup before it does its own work. Template deletion removes the
 * file, the description and the cached model in that order.
 */
using IXInterface;
using Constants = IXInterface.Constants;
using ModelLib.GenericModel;
using System.Collections.Generic;
using UseCases;
using System.IO;

namespace AirWare.UI.Models
{
    /// <summary>
    /// Facade that exposes the model use cases and direct access to the shared ModelCache and
    /// template store.
    /// </summary>
    public class GetModelCache : ModelUseCaseBase
    {
        /// <summary>
        /// Unlike CreateModel, this constructor does not seed the cache, so an empty cache stays
        /// empty until a create call is made.
        /// </summary>
        public GetModelCache()
        {
        }

        public Dictionary<int, Model> getModelCache()
        {
            // Returns the shared dictionary itself, so changes made by the caller affect every use
            // case.
            return ModelCache;
        }

        public void reloadModelCache()
        {
            //clear out model cache
            clearModelCache();
            //reload modelcache
            ReloadModelCache();
        }

        private void clearModelCache()
        {
            // The field itself is set to null rather than cleared. ReloadModelCache must therefore
            // assign a new dictionary, and any read of ModelCache between the two calls would
            // throw.
            ModelCache = null;
        }

        public string DefaultModelImage(Constants.ModelType modelType)
        {
            return GetDefaultModelImage(modelType);
        }

        public ModelLib.GenericModel.Model getModel(int slotNumber)
        {
            return GetModelInCPSlot(slotNumber);
        }

        public ModelLib.GenericModel.Model getModelByID(string id)
        {
            return GetModelByID(id);
        }

        public void changeModelImage(int modelSlot, string image)
        {
            var change = new ChangeModelImage();
            change.SetImage(modelSlot, image);
        }

        public int createModel(string ModelName, Constants.ModelType modelType, int newSlotNum = -1)
        {
            // On an empty cache this constructor first stores a default Airplane setup, so the
            // call ends with two setups and returns the slot of the second one.
            var model = new CreateModel();
            return model.Createmodel(ModelName, modelType, newSlotNum);
        }

        public ModelLib.GenericModel.Model createDefaultModel(string ModelName, Constants.ModelType modelType, int newSlotNum = -1)
        {
            // Creating the CreateModel can still add a default setup to the cache, even though
            // CreateDefaultModel itself stores nothing.
            var model = new CreateModel();
            // newSlotNum is ignored here, so the CRC-derived slot is kept.
            return model.CreateDefaultModel(ModelName, modelType);
           
        }
        public void deleteModel(Model model)
        {
            var deleteModel = new DeleteModel();
            deleteModel.deleteModel(model);            
        }

        public int copyModel(string newModelName, int srcModelSlot, int dstModelSlot, Model srcModel)
        {
            var duplicateModel = new DuplicateModel();
            return duplicateModel.CopyModel(newModelName, srcModelSlot, dstModelSlot, srcModel);
        }

        public int LoadTemplateModel(string newModelName, int srcModelSlot, int dstModelSlot, Model srcModel)
        {
            var duplicateModel = new DuplicateModel();
            return duplicateModel.LoadTemplateModel(newModelName, srcModelSlot, dstModelSlot, srcModel);
        }

        public int copyModelForTemplate(string newModelName, int dstModelSlot, Model srcModel)
        {
            var duplicateModel = new DuplicateModel();
            return duplicateModel.CopyModelForTemplate(newModelName, dstModelSlot, srcModel);
        }

        public void CreateTailoredModel(string modelName, Constants.ModelType type, byte[] _rawCache, byte[] _trimCache,byte xPlusEnabled, Android.Content.Res.Resources res)
        {
            // The cache may get its default setup here even if the call below throws later on a
            // null array.
            var create = new CreateModel();

            create.CreateTailoredModel(modelName, type, _rawCache, _trimCache,xPlusEnabled, res);
        }

        public IEnumerable<Model> getAllModels()
        {
            var getAllModels = new GetAllModels();
            return getAllModels.getAllModel();
        }

        public Model getFirstModel()
        {
            var getAllModels = new GetAllModels();
            return getAllModels.getFirstModel();
        }

        public int getModelCount()
        {
            // This reads the dictionary directly, so it throws if the cache is null at that
            // moment.
            return ModelCache.Count;
        }

        public Model getSelectedModel()
        {
            var getSelected = new GetSelectedModel();
            return getSelected.getSelectedModel();
        }

        public void renameModel(int slotNumber,string newName)
        {
            var rename = new RenameModel();
            rename.renameModel(slotNumber, newName);
        }

        public void resetModel(int slotNumber, Constants.ModelType modelType, string ModelName)
        {
            var resetModel = new ResetModel();
            resetModel.resetModel(slotNumber, modelType, ModelName);
        }

        public void selectModel(int slotNumber)
        {
            var select = new SelectModel();
            select.SetModel(slotNumber);
        }

        /// <summary>
        /// Uses the same ScopeIdentity + 1 rule as CreateDefaultModel, so it matches the value a
        /// new setup would get.
        /// </summary>
        public byte GetNewModelMatch()
        {
            // The cast keeps only the low eight bits. For example, a value of 300 would become 44.
            return (byte)(int)GetValidModelMatch((ScopeIdentity + 1 ));
        }

        public void ManageIntegratedTimer(bool ShouldResetTimer, bool ShouldStopAllTimers, int ModelSlotNumber)
        {
            // The timer use case has no fields of its own. All timer state sits on the Model
            // objects in the cache, so a new instance on each call loses nothing.
            ManageIntegratedTimer manageIntegratedTimer = new ManageIntegratedTimer();
            manageIntegratedTimer.manageIntegratedTimer(ShouldResetTimer, ShouldStopAllTimers, ModelSlotNumber);
        }

        public void updateModelSortOrder(int modelSlotNumber,int sortOrder)
        {
            UpdateModelSortOrder updateModelSortOrder = new UpdateModelSortOrder();
            updateModelSortOrder.updateModelSlotOrder(modelSlotNumber, sortOrder);
        }
        
        public void updateModelFile(Model model)
        {
            UpdateModelFile(model);
        }

        public bool ModelCachePopulated
        { 
            get
            {
                return _isModelCachePopulated;
            }
        }

        public void UpdateTemplate(int token, Model model)
        {
            // Unknown tokens are ignored. Nothing is stored.
            if (TemplateCache.ContainsKey(token))
            {
                // The stored entry is replaced by the given object itself, with no copy made, so
                // later changes to that model also show in TemplateCache.
                TemplateCache[token] = model;
                StoreTemplateModel(model);
            }
        }

        /// <summary>
        /// Deletes the file first and then the description and the cached model. Each step is
        /// skipped when its entry is missing, so a partly removed template can still be cleaned up.
        /// </summary>
        public void DeleteTemplate(int token)
        {
            // A null result means there is no description for this token, and in that case only
            // the TemplateCache entry is removed.
            var workdesc = GetTemplateDescription(token);
            if (workdesc != null)
            {
                if (File.Exists(workdesc.Filepath))
                {
                    File.Delete(workdesc.Filepath);
                }
                // The description is removed even when its file was already gone, so the list does
                // not keep an entry that points to nothing.
                TemplateCacheInfo.Remove(workdesc);
            }
            if (TemplateCache.ContainsKey(token))
            {
                TemplateCache.Remove(token);
            }
        }
    }
}
