/*
 * Root object of one characterisation session: the descriptive Info, the ordered list of session
 * steps and a zero-based pointer to the step being worked on. Callers move through the steps by
 * setting CurrentSessionStepIndex and read the matching step from SessionSteps.
 * CurrentSessionStepNumber gives the same position counted from one.
 */
using System;
using Prism.Regions;
using System.Xml.Serialization;
using DorsaTra.Shared.ApplicationSettings;
using DorsaTra.Common;
using DorsaTra.Modules.AirflowCharacterization.Presentation.ViewModels;
using DorsaTra.Shared.Communication.SerialBox;
using DorsaTra.Shared.MVVM;
using Telerik.Windows.Controls;
using DorsaTra.Modules.AirflowCharacterization.Presentation.Views;
using OxyPlot;
using OxyPlot.Series;
using DorsaTra.Shared.ApplicationSettings.Models;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;

namespace DorsaTra.Modules.AirflowCharacterization.Presentation.Models
{
    [Serializable]
    public class Session
    {
        /// <summary>
        /// A public field, so serializers write it alongside the properties; a loaded session holds
        /// the saved value in place of this default.
        /// </summary>
        public string Version = "2.0";

        private Info _Info = new Info();
        private AFSessionStepCollection _SessionSteps = new AFSessionStepCollection();
        private int _CurrentSession;

        public Session()
        {
            _Info = new Info();
            _SessionSteps = new AFSessionStepCollection();
            _CurrentSession = 0;
        }


        /// <summary>
        /// Keeps the caller's Info instance rather than a copy, so edits made through either
        /// reference are seen by both; steps start empty and the index starts at 0.
        /// </summary>
        public Session(Info Info)
        {
            _Info = Info;
            _SessionSteps = new AFSessionStepCollection();
            _CurrentSession = 0;
        }

        public Info Info
        {
            get
            {
                return _Info;
            }
            set
            {
                _Info = value;
            }
        }

        /// <summary>
        /// The setter does not check the value against SessionSteps.Count, so keep it between 0 and
        /// Count - 1 before using it to index the steps.
        /// </summary>
        public int CurrentSessionStepIndex
        {
            get
            {
                return _CurrentSession;
            }
            set
            {
                _CurrentSession = value;
            }
        }

        /// <summary>
        /// One-based form for display: index 0 gives step number 1, and index 3 gives 4.
        /// </summary>
        public int CurrentSessionStepNumber
        {
            get
            {
                return _CurrentSession + 1;
            }
        }

        public AFSessionStepCollection SessionSteps
        {
            get
            {
                return _SessionSteps;
            }
            set
            {
                _SessionSteps = value;
            }
        }

    }

}
