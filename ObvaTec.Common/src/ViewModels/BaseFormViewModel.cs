/*
 * Drives a data-entry form by reflecting over the properties of `AutoFormModel` that carry
 * `AutoFormAttribute` or `AutoFormMultiAnswerAttribute`. List clicks from the view arrive through
 * `CommandItemClick`, which stores the chosen option, applies show/hide rules and may trigger a
 * matching command. Hidden fields are tracked in `_optionalFields`, which is seeded on resume,
 * updated by `CheckVisibility`, skipped by validation and overwritten with placeholder values on
 * submit. `CommandSave` validates and then finds the sync-service method whose parameter matches
 * the model's runtime type and invokes it by reflection. A successful or offline save locks the
 * form and relabels the button, so the next press goes to `Reset` instead of submitting again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;
using Cirrious.MvvmCross.ViewModels;
using ObvaTec.Common.Interaction.AfterSubmit;
using ObvaTec.Common.Interaction.BeforeSubmit;
using ObvaTec.Common.Interaction.ChangeVisibility;
using ObvaTec.Common.Interaction.UnSelectAll;
using ObvaTec.Common.Interaction.ScrollTo;
using ObvaTec.Common.Interaction.ResetForm;
using ObvaTec.Common.Model;
using ObvaTec.Common.Utils;
using ObvaTec.Common.Utils.AutoForm;
using ObvaTec.Common.Utils.Validation;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Services.Saml;
using Cirrious.MvvmCross.Plugins.Network.Reachability;

namespace ObvaTec.Common.ViewModels
{
    public abstract class BaseFormViewModel : BaseViewModel
    {
        /// <summary>
        /// Interactions the view subscribes to; this class only raises them, and the public
        /// properties below expose them as interfaces.
        /// </summary>
        protected readonly ChangeVisibilityInteraction _changeVisibilityInteraction = new ChangeVisibilityInteraction();
        protected readonly ScrollToInteraction _scrollToInteraction = new ScrollToInteraction();
        protected readonly UnSelectListInteraction _unSelectListOptionsInteraction = new UnSelectListInteraction();
        protected readonly ResetFormInteraction _resetFormInteraction = new ResetFormInteraction();
        protected readonly AfterSubmitInteraction _afterSubmitInteraction = new AfterSubmitInteraction();
        protected readonly BeforeSubmitInteraction _beforeSubmitInteraction = new BeforeSubmitInteraction();

        protected readonly ISyncDataService _syncDataService;
        protected readonly IEventRepository _eventRepository;

        /// <summary>
        /// Offset added to a clicked option's zero-based position before it is stored. With 0,
        /// picking the third option stores 2; a subclass setting 1 stores 3.
        /// </summary>
        protected int _incrementIndex;
        private bool _enabledControls = true;
        private string _buttonActionText = "sendStr".Local();
        /// <summary>
        /// Answer names of fields currently hidden; validation skips them and `FillInvisibleFields`
        /// overwrites them on submit. It starts empty until the first resume.
        /// </summary>
        private List<string> _optionalFields = new List<string>();
        /// <summary>
        /// Guards `CommandOnResume` so the hidden-by-default names are appended only once.
        /// </summary>
        private bool _optionalFieldsFilled;

        public abstract IAutoFormModel AutoFormModel { get; set; }
        public IChangeVisibilityInteraction ChangeVisibilityInteraction { get { return _changeVisibilityInteraction; } }
        public IScrollToInteraction ScrollToInteraction { get { return _scrollToInteraction; } }
        public IUnSelectListInteraction UnSelectListOptionsInteraction { get { return _unSelectListOptionsInteraction; } }
        public IResetFormInteraction ResetFormInteraction { get { return _resetFormInteraction; } }
        public IAfterSubmitInteraction AfterSubmitInteraction { get { return _afterSubmitInteraction; } }
        public IBeforeSubmitInteraction BeforeSubmitInteraction { get { return _beforeSubmitInteraction; } }

        public BaseFormViewModel(IMvxReachability reachability, ICareSamlLoginFactory careSamlLoginFactory, IAppSettings appSettings)
            : base(reachability, careSamlLoginFactory, appSettings)
        {
            // Both services are looked up in the MvvmCross container rather than injected, so they
            // must be registered before any form view model is built.
            _syncDataService = Mvx.Resolve<ISyncDataService>();
            _eventRepository = Mvx.GetSingleton<IEventRepository>();
        }

        /// <summary>
        /// Returns the `AnswerName` of each `AutoForm` property whose attribute has
        /// `CanBeVisibiltyChecking`, meaning hidden by default. It returns an empty list when no
        /// model is set yet.
        /// </summary>
        private List<string> FillOptionalFields()
        {
            var result = new List<string>();
            if (AutoFormModel != null)
            {
                var autoFormProperties = AutoFormModel
                    .GetType()
                    .GetRuntimeProperties()
                    .Where(x => x.GetCustomAttributes(typeof(AutoFormAttribute), true).Any())
                    .ToList();

                foreach (PropertyInfo property in autoFormProperties)
                {
                    var attr = property.GetCustomAttribute<AutoFormAttribute>();
                    if (attr.CanBeVisibiltyChecking)
                    {
                        result.Add(attr.AnswerName);
                    }
                }
            }

            return result;
        }

        #region Implementation
        /// <summary>
        /// Habilita los controles para que puedan modificar los contenidos
        /// </summary>
        public virtual bool EnabledControls
        {
            get { return _enabledControls; }
            set
            {
                _enabledControls = value;
                RaisePropertyChanged(() => EnabledControls);
            }
        }

        /// <summary>
        /// Pinta el texto del botón
        /// </summary>
        public string ButtonActionText
        {
            get { return _buttonActionText; }
            set
            {
                _buttonActionText = value;
                RaisePropertyChanged(() => ButtonActionText);
            }
        }

        /// <summary>
        /// Accion a realizar cuando se presiona en el botón
        /// </summary>
        public Action ResetAction { get; set; }

        /// <summary>
        /// Id del colaborador asociado a la información
        /// </summary>
        protected string TargetUserId { get; set; }

        /// <summary>
        /// Inicializar la información de la vista
        /// </summary>
        /// <param name="userid"></param>
        public void Init(string userid)
        {
            // `TargetUserId` is set before `LoadData` so overrides can load data for that user.
            TargetUserId = userid;
            LoadData();
        }

        /// <summary>
        /// Carga la información de BD en el modelo
        /// </summary>
        protected virtual void LoadData()
        {
        }

        /// <summary>
        /// Campos que no son obligatorios y ocultos por defecto
        /// </summary>
        public List<string> OptionalFields
        {
            get
            {
                return _optionalFields;
            }
        }
        #endregion

        #region OnResume
        public override IMvxCommand CommandOnResume
        {
            get
            {
                // A new command is built on every get. Its first run copies the hidden-by-default
                // names into `_optionalFields`, and the flag keeps later resumes from adding
                // duplicates.
                return new MvxCommand(() =>
                {
                    if (!_optionalFieldsFilled)
                    {
                        _optionalFieldsFilled = true;
                        _optionalFields.AddRange(FillOptionalFields());
                    }
                });
            }
        }
        #endregion

        #region OnClick
        /// <summary>
        /// Evento clic en lista de autocompletar
        /// </summary>
        public virtual ICommand CommandItemClick
        {
            get
            {
                // `field.NameList` must equal some property's `AnswerName`, and `field.ValueList`
                // is the option text looked up in that attribute's `AnswerList`; an unknown text
                // gives an index of -1.
                return new MvxCommand<ElementList>(
                    (field) =>
                    {
                        var model = AutoFormModel;

                        var propertyInfo = model.GetType().GetRuntimeProperties()
                            .Where(x => x.GetCustomAttributes(typeof(AutoFormAttribute), true).Any())
                            .FirstOrDefault(x => x.GetCustomAttribute<AutoFormAttribute>().AnswerName == field.NameList);

                        var attribute = propertyInfo.GetCustomAttribute<AutoFormAttribute>();

                        var indexOfList = attribute.AnswerList.ToList().IndexOf(field.ValueList);
                        
                        // Multi-select questions keep one bool property per option, handled by
                        // `AddMultiSelect` instead of storing an index.
                        if (attribute.MultiSelect)
                        {
                            AddMultiSelect(field, indexOfList);
                        }
                        else
                        {
                            // Clicking the option already stored clears it. With offset 0 and a
                            // stored value of 2, clicking the third option sets null and returns
                            // early, skipping the visibility and command steps below.
                            if (attribute.AllowUnSelect)
                            {
                                var value = propertyInfo.GetValue(AutoFormModel);
                                // Parsing the string form lets this comparison work whether the
                                // property stores an int or a string.
                                if (value != null && int.Parse(value.ToString()) == indexOfList + _incrementIndex)
                                {
                                    propertyInfo.SetValue(AutoFormModel, (int?)null);
                                    return;
                                }
                            }

                            // Without an `AnswerResponseList` the offset index is stored, as text
                            // for string properties; otherwise the response at the raw index is
                            // stored, so both lists must line up.
                            if (attribute.AnswerResponseList.Count() == 0)
                            {
                                if (propertyInfo.PropertyType == typeof(string))
                                {
                                    propertyInfo.SetValue(AutoFormModel, (indexOfList + _incrementIndex).ToString());
                                }
                                else
                                {
                                    propertyInfo.SetValue(AutoFormModel, indexOfList + _incrementIndex);
                                }
                            }
                            else
                            {
                                propertyInfo.SetValue(AutoFormModel, attribute.AnswerResponseList[indexOfList]);
                            }
                        }

                        //Visibilidad de un campo
                        CheckVisibility(attribute, indexOfList);

                        //Buscar método de invocacion opcional
                        SearchAndInvokeCommand(field);
                    });
            }
        }

        /// <summary>
        /// Verificar la visibilidad de un campo
        /// </summary>
        /// <param name="attr"></param>
        protected virtual void CheckVisibility(AutoFormAttribute attr, int indexOfList)
        {
            // A field's dependents are shown when the chosen index equals `CheckIndexVisibility`
            // and hidden otherwise; hidden ones join `_optionalFields` so validation ignores them.
            // It then recurses into the first dependent that has its own dependents, cascading
            // down nested sub-questions.
            if (attr.VisibilyChecking)
            {
                var isVisible = false;

                // Finds the first dependent property, if any, so its own dependents can be
                // re-evaluated after this level changes.
                var propertyInfoValueChecking = AutoFormModel
                        .GetType()
                        .GetRuntimeProperties()
                        .Where(x => x.GetCustomAttributes(typeof(AutoFormAttribute), true).Any())
                        .FirstOrDefault(x => attr.FieldsToDoVisible.Contains(x.GetCustomAttribute<AutoFormAttribute>().AnswerName));

                // Example: with `CheckIndexVisibility` 1, picking the second option (index 1)
                // shows the dependents and removes them from the hidden list.
                if (attr.CheckIndexVisibility == indexOfList)
                {
                    isVisible = true;
                    _optionalFields.RemoveAll(attr.FieldsToDoVisible);
                }
                else
                {
                    if (!_optionalFields.Contains(attr.FieldsToDoVisible))
                    {
                        _optionalFields.AddRange(attr.FieldsToDoVisible);
                    }
                }

                // The view receives the dependent names, the controlling answer name and the new
                // state.
                _changeVisibilityInteraction.Raise(attr.FieldsToDoVisible, attr.AnswerName, isVisible);

                if (propertyInfoValueChecking != null)
                {
                    var attributeValueChecking = propertyInfoValueChecking.GetCustomAttribute<AutoFormAttribute>();

                    // Each non-blank entry of the child's dependents triggers a re-evaluation of
                    // the child.
                    foreach (var fieldToDoVisible in attributeValueChecking.FieldsToDoVisible)
                    {
                        if (!string.IsNullOrWhiteSpace(fieldToDoVisible))
                        {
                            //Sub Pregunta
                            if (!isVisible)
                            {
                                // A hidden parent passes -1, which never equals a valid check
                                // index, so every level below is hidden too.
                                CheckVisibility(attributeValueChecking, -1);
                            }
                            else
                            {
                                // A visible parent re-applies the child's current stored answer;
                                // an unanswered child (null) counts as -1 and stays collapsed.
                                var indexOfListClicked = (int?)propertyInfoValueChecking.GetValue(AutoFormModel) ?? -1;
                                CheckVisibility(attributeValueChecking, indexOfListClicked);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the bool property for the clicked option, matched by its localized `AnswerName`
        /// and its group. Choosing the group's exclusive option clears the others; choosing any
        /// other option clears the exclusive one.
        /// </summary>
        private void AddMultiSelect(ElementList field, int indexOfList)
        {
            var propertyInfo = AutoFormModel.GetType().GetRuntimeProperties()
                .Where(x => x.GetCustomAttributes(typeof(AutoFormMultiAnswerAttribute), true).Any())
                .FirstOrDefault(x => x.GetCustomAttribute<AutoFormMultiAnswerAttribute>().AnswerName.Local() == field.ValueList 
                                && x.GetCustomAttribute<AutoFormMultiAnswerAttribute>().MultiSelectAnswerGroup == field.NameList);

            var attribute = propertyInfo.GetCustomAttribute<AutoFormMultiAnswerAttribute>();

            // The option property must be a bool; the cast fails on anything else.
            var multiselectValue = (bool)propertyInfo.GetValue(AutoFormModel);
            propertyInfo.SetValue(AutoFormModel, !multiselectValue);

            if (attribute.UnSelectOption)
            {
                UnSelectOptions(attribute.MultiSelectAnswerGroup, indexOfList);
            }
            else
            {
                var propertyInfoNothinOption = AutoFormModel.GetType().GetRuntimeProperties()
                .Where(x => x.GetCustomAttributes(typeof(AutoFormMultiAnswerAttribute), true).Any())
                .FirstOrDefault(x => x.GetCustomAttribute<AutoFormMultiAnswerAttribute>().UnSelectOption
                                && x.GetCustomAttribute<AutoFormMultiAnswerAttribute>().MultiSelectAnswerGroup == attribute.MultiSelectAnswerGroup);


                if (propertyInfoNothinOption != null)
                {
                    // The group itself is an `AutoForm` property whose `AnswerName` equals the
                    // group name; its `AnswerList` gives the position the view shows.
                    var attributeNothinOption = AutoFormModel.GetType().GetRuntimeProperties()
                        .Where(x => x.GetCustomAttributes(typeof(AutoFormAttribute), true).Any())
                        .FirstOrDefault(x => x.GetCustomAttribute<AutoFormAttribute>().AnswerName == attribute.MultiSelectAnswerGroup)
                        .GetCustomAttribute<AutoFormAttribute>();

                    // Localized option names are matched against `AnswerList`, so that list holds
                    // the same localized text.
                    var indexOfListNothingOption = attributeNothinOption.AnswerList.ToList().IndexOf(propertyInfoNothinOption.GetCustomAttribute<AutoFormMultiAnswerAttribute>().AnswerName.Local());

                    propertyInfoNothinOption.SetValue(AutoFormModel, false);

                    // Tells the view to deselect the exclusive option at its list position,
                    // keeping the screen in step with the model.
                    _unSelectListOptionsInteraction.Raise(attributeNothinOption.AnswerName, indexOfListNothingOption, false);
                }
            }
        }

        /// <summary>
        /// Deselecciona todas las opciones, al seleccionar la última
        /// </summary>
        /// <param name="groupMultiSelectGroup"></param>
        /// <param name="nothingIndex"></param>
        private void UnSelectOptions(string groupMultiSelectGroup, int nothingIndex)
        {
            // Sets every non-exclusive option in the group to false and raises the deselect
            // interaction once for each cleared option, always with the exclusive option's index.
            var multiSelectFiedls = AutoFormModel.GetType().GetRuntimeProperties()
                .Where(x => x.GetCustomAttributes(typeof(AutoFormMultiAnswerAttribute), true).Any()
                            && x.GetCustomAttribute<AutoFormMultiAnswerAttribute>().MultiSelectAnswerGroup == groupMultiSelectGroup);

            foreach (var field in multiSelectFiedls)
            {
                if (!field.GetCustomAttribute<AutoFormMultiAnswerAttribute>().UnSelectOption)
                {
                    field.SetValue(AutoFormModel, false);
                    _unSelectListOptionsInteraction.Raise(groupMultiSelectGroup, nothingIndex, true);
                }
            }
        }
        #endregion

        #region Submit

        /// <summary>
        /// Comando de guardar
        /// </summary>
        public ICommand CommandSave
        {
            // Serves as both the send and the new button. While controls are enabled it submits,
            // unless a submit is already running; after a successful save `EnableNew` disables
            // controls, so the next press resets the form.
            get
            {
                return new MvxCommand(() =>
                {
                    if (EnabledControls)
                    {
                        if (!IsSubmitting)
                        {
                            // Setting the flag before `Submit` stops a second tap from starting
                            // another submit while this one is in progress.
                            IsSubmitting = true;
                            Submit();
                        }
                    }
                    else
                    {
                        Reset();
                    }
                });
            }
        }

        /// <summary>
        /// Preparar información antes de la sincronización
        /// </summary>
        protected virtual void PrepareDataToSubmit()
        {
        }

        /// <summary>
        /// Runs after a successful or offline save. `IsSubmitting` is cleared through the main
        /// thread because the sync callback may arrive on another one.
        /// </summary>
        protected virtual void AfterToSubmit()
        {
            _afterSubmitInteraction.Raise();
            InvokeOnMainThread(() =>
            {
                IsSubmitting = false;
            });
        }

        /// <summary>
        /// Hidden fields get placeholders, then validation runs with hidden fields excluded. Only a
        /// clean result leads to `PrepareDataToSubmit` and the sync call. On failure,
        /// `IsSubmitting` is cleared so the user can retry, and the first error is shown and
        /// scrolled to.
        /// </summary>
        private void Submit()
        {
            ValidationMessage = String.Empty;

            FillOptionalFields();
            FillInvisibleFields();

            var result = new ValidationService().Validate(AutoFormModel, _optionalFields);
            if (result.Count == 0)
            {
                _beforeSubmitInteraction.Raise();
                PrepareDataToSubmit();
                ProceedSubmit();
            }
            else
            {
                IsSubmitting = false;
                var firstInvalidField = result.FirstOrNew();

                // A failure while showing the dialog or scrolling is reported to analytics instead
                // of escaping the command.
                try
                {
                    ValidationMessage = firstInvalidField.ToString();

                    _confirmInteraction.Raise("Error".Local(), ValidationMessage, null,
                        null);
                    _scrollToInteraction.Raise(firstInvalidField.FieldName);
                }
                catch
                {
                    Mvx.GetSingleton<IInsightsService>().ReportError(new Exception(string.Format("There a error with ScrollToInteraction {0}", firstInvalidField.FieldName)));
                }
            }
        }

        /// <summary>
        /// Overwrites each hidden field: string properties get the literal text "null", `int?`
        /// properties get null, and other types get -1. Each name must match an `AutoForm`
        /// property.
        /// </summary>
        private void FillInvisibleFields()
        {
            foreach (var optionalField in _optionalFields)
            {
                var propertyInfo = AutoFormModel.GetType().GetRuntimeProperties()
                    .Where(x => x.GetCustomAttributes(typeof(AutoFormAttribute), true).Any())
                    .FirstOrDefault(x => x.GetCustomAttribute<AutoFormAttribute>().AnswerName == optionalField);

                if (propertyInfo.PropertyType == typeof(string))
                {
                    propertyInfo.SetValue(AutoFormModel, "null");
                }
                else if (propertyInfo.PropertyType == typeof(int?))
                {
                    propertyInfo.SetValue(AutoFormModel, null);
                }
                else
                {
                    propertyInfo.SetValue(AutoFormModel, -1);
                }
            }
        }

        /// <summary>
        /// Stamps the target user on the model, then uses the first sync-service method with a
        /// parameter of the model's exact runtime type. Two parameters means (model, callback);
        /// three adds an extra action, passed as a no-op. Any other count sends nothing.
        /// </summary>
        private void ProceedSubmit()
        {
            AutoFormModel.FormTargetUserId = TargetUserId;

            var syncMethod = _syncDataService.GetType().GetRuntimeMethods()
                                               .FirstOrDefault(
                                                   x => x.GetParameters().Any(y => y.ParameterType == AutoFormModel.GetType()));

            if (syncMethod.GetParameters().Count() == 2)
            {
                InvokeSyncMethod(syncMethod);
            }
            else if (syncMethod.GetParameters().Count() == 3)
            {
                InvokeSyncMethod(syncMethod, () => { });
            }
        }

        /// <summary>
        /// Invoca el método de sincronización con 2 parámetros
        /// </summary>
        private void InvokeSyncMethod(MethodInfo syncMethod)
        {
            // The two-parameter path clears `IsSubmitting` right away, before the sync result
            // arrives, unlike the three-parameter path.
            InvokeOnMainThread(() =>
            {
                IsSubmitting = false;
            });

            // `Success` and `Offline` both count as saved: a colored message is shown, the form
            // switches to New mode and `AfterSubmit` is raised. `Failed` shows an error, and other
            // values do nothing.
            syncMethod.Invoke(_syncDataService, new object[] { AutoFormModel, new Action<EnumSuccessNetwork, string, MvxColor>((successNetwork, message, color) =>
            {
                InvokeOnMainThread(() =>
                {
                        if (successNetwork == EnumSuccessNetwork.Success || successNetwork == EnumSuccessNetwork.Offline)
                        {
                            RaiseOKWithColor("", message, color);
                            EnableNew();
                            AfterToSubmit();
                        }
                        else if (successNetwork == EnumSuccessNetwork.Failed)
                        {
                            RaiseError("", message);
                        }
                });

            })});
        }

        /// <summary>
        /// Invoca el método de sincronización con 3 parámetros
        /// </summary>
        private void InvokeSyncMethod(MethodInfo syncMethod, Action extraAction)
        {
            // The three-parameter path keeps `IsSubmitting` set until the callback clears it on
            // the main thread.
            IsSubmitting = true;

            syncMethod.Invoke(_syncDataService, new object[] { AutoFormModel, new Action<EnumSuccessNetwork, string, MvxColor>((successNetwork, message, color) =>
            {
                InvokeOnMainThread(() =>
                {
                    IsSubmitting = false;
                        if (successNetwork == EnumSuccessNetwork.Success || successNetwork == EnumSuccessNetwork.Offline)
                        {
                            RaiseOKWithColor("", message, color);
                            EnableNew();
                            AfterToSubmit();
                        }
                        else if (successNetwork == EnumSuccessNetwork.Failed)
                        {
                            RaiseError("", message);
                        }
                });

                }), extraAction});
        }

        /// <summary>
        /// Limpiar todos los controles
        /// </summary>
        protected virtual void Reset()
        {
            // Clears every writable `AutoForm` property: `string[]` gets an empty array and all
            // others get null. A failure on one property is reported and the loop moves on to the
            // next.
            var propertiesWithAutoFormAttribute = AutoFormModel
                .GetType()
                .GetRuntimeProperties()
                .Where(x => x.GetCustomAttributes(typeof(AutoFormAttribute), true).Any())
                .ToList();


            foreach (PropertyInfo property in propertiesWithAutoFormAttribute)
            {
                try
                {
                    if (property.CanWrite)
                    {
                        if(property.PropertyType == typeof(string[])) // Es la collecion de Attachments
                        {
                            property.SetValue(AutoFormModel, new string[0]);
                        }
                        else
                        {
                            property.SetValue(AutoFormModel, null);
                        }
                    }

                }
                catch (Exception e)
                {
                    Mvx.GetSingleton<IInsightsService>().ReportError(e);
                }
            }
            
            RaisePropertyChanged(() => AutoFormModel);
            // After the loop, `Comment` is set to an empty string rather than null.
            AutoFormModel.Comment = String.Empty;

            // Returns to edit mode, so `CommandSave` submits again instead of resetting.
            EnabledControls = true;
            ButtonActionText = "sendStr".Local();

            // Optional hook that runs after the model is cleared and before the final
            // property-changed and reset notifications.
            if (ResetAction != null)
            {
                ResetAction();
            }

            RaisePropertyChanged(() => AutoFormModel);
            _resetFormInteraction.Raise();
        }

        /// <summary>
        /// Locks the form after a save and relabels the button "New", which routes the next
        /// `CommandSave` to `Reset`.
        /// </summary>
        private void EnableNew()
        {
            _beforeSubmitInteraction.Raise();
            EnabledControls = false;
            ButtonActionText = "New".Local();
        }

        /// <summary>
        /// Buscar y ejecutar un comando dentro del ViewModel
        /// </summary>
        /// <param name="element"></param>
        private void SearchAndInvokeCommand(ElementList element)
        {
            // A command is found by naming convention: the first property whose name contains
            // "Command" plus `NameList`, ignoring case. For `NameList` "Gender", a property
            // `CommandGender` is run with the clicked element; with no match nothing happens.
            var commandName = string.Format("Command{0}", element.NameList);
            var propertyForCommand = GetType().GetRuntimeProperties()
                .FirstOrDefault(x => x.Name.ToLower().Contains(commandName.ToLower()));

            if (propertyForCommand != null)
            {
                var command = propertyForCommand.GetValue(this) as ICommand;
                command.Execute(element);
            }
        }
        #endregion
    }
}
