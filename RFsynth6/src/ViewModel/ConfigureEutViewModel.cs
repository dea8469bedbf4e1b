/*
 * Exposes, for each of the four channels A to D, a lower limit, an upper limit and a description
 * as flat bindable properties that read and write straight through to a TopLevelModel, keeping no
 * state beyond that model reference. The limit setters check each new value against the same
 * channel's other limit before passing it on, so lower never goes above upper. The description
 * setters forward values with no check. None of the setters raise PropertyChanged here.
 */
using MvvmHelper;
using RFsynth6.Model;

namespace RFsynth6.ViewModel
{
    internal class ConfigureEutViewModel : ObservableObject
    {
        /// <summary>
        /// Every getter and setter goes through this model, so the values shown are always the
        /// model's current ones.
        /// </summary>
        private TopLevelModel mainModel;

        /// <summary>
        /// Binds to the shared TopLevelModel.Instance, so parameterless construction, such as from
        /// XAML, sees the same data as the rest of the program.
        /// </summary>
        public ConfigureEutViewModel()
            : this(TopLevelModel.Instance)
        {
        }

        /// <summary>
        /// Lets a caller supply the model in place of the shared instance.
        /// </summary>
        public ConfigureEutViewModel(TopLevelModel pMainModel)
        {
            mainModel = pMainModel;
        }

        /// <summary>
        /// A value above the channel's upper limit is dropped and the old lower limit stays. With
        /// upper 10, setting 12 is ignored, while 10 is accepted because equality passes.
        /// </summary>
        public double Alower
        {
            get { return mainModel.GetLowerLimit(Channel.A); }
            set
            {
                if (value <= mainModel.GetUpperLimit(Channel.A))
                {
                    mainModel.SetLowerLimit(Channel.A, value);
                }
            }
        }

        public double Blower
        {
            get { return mainModel.GetLowerLimit(Channel.B); }
            set
            {
                if (value <= mainModel.GetUpperLimit(Channel.B))
                {
                    mainModel.SetLowerLimit(Channel.B, value);
                }
            }
        }

        public double Clower
        {
            get { return mainModel.GetLowerLimit(Channel.C); }
            set
            {
                if (value <= mainModel.GetUpperLimit(Channel.C))
                {
                    mainModel.SetLowerLimit(Channel.C, value);
                }
            }
        }

        public double Dlower
        {
            get { return mainModel.GetLowerLimit(Channel.D); }
            set
            {
                if (value <= mainModel.GetUpperLimit(Channel.D))
                {
                    mainModel.SetLowerLimit(Channel.D, value);
                }
            }
        }

        /// <summary>
        /// Mirrors the lower-limit rule. A value below the channel's lower limit is dropped. With
        /// lower 2, setting 1 is ignored, while 2 is stored.
        /// </summary>
        public double Ahigher
        {
            get { return mainModel.GetUpperLimit(Channel.A); }
            set
            {
                if (value >= mainModel.GetLowerLimit(Channel.A))
                {
                    mainModel.SetUpperLimit(Channel.A, value);
                }
            }
        }

        public double Bhigher
        {
            get { return mainModel.GetUpperLimit(Channel.B); }
            set
            {
                if (value >= mainModel.GetLowerLimit(Channel.B))
                {
                    mainModel.SetUpperLimit(Channel.B, value);
                }
            }
        }

        public double Chigher
        {
            get { return mainModel.GetUpperLimit(Channel.C); }
            set
            {
                if (value >= mainModel.GetLowerLimit(Channel.C))
                {
                    mainModel.SetUpperLimit(Channel.C, value);
                }
            }
        }

        public double Dhigher
        {
            get { return mainModel.GetUpperLimit(Channel.D); }
            set
            {
                if (value >= mainModel.GetLowerLimit(Channel.D))
                {
                    mainModel.SetUpperLimit(Channel.D, value);
                }
            }
        }

        /// <summary>
        /// Descriptions have no ordering rule, so any string, including null, is handed to the
        /// model unchanged.
        /// </summary>
        public string ADescription
        {
            get { return mainModel.GetDescription(Channel.A); }
            set { mainModel.SetDescription(Channel.A, value); }
        }

        public string BDescription
        {
            get { return mainModel.GetDescription(Channel.B); }
            set { mainModel.SetDescription(Channel.B, value); }
        }

        public string CDescription
        {
            get { return mainModel.GetDescription(Channel.C); }
            set { mainModel.SetDescription(Channel.C, value); }
        }

        public string DDescription
        {
            get { return mainModel.GetDescription(Channel.D); }
            set { mainModel.SetDescription(Channel.D, value); }
        }
    }
}
