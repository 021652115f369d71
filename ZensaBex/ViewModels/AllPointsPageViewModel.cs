using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Views;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.ViewModels
{
    // Вью модель для страницы с точками
    public class AllPointsPageViewModel : BaseViewModel
    {
        //Коллекция точек
        private ObservableCollection<Point> points;
        //флаг для разрешения удаления точек
        private bool _isDeletable = true;
        // если флаг true, то разрешается удаление
        public bool IsDeletable 
        { 
            get 
            { 
                return _isDeletable; 
            } 
            set 
            { 
                SetProperty(ref _isDeletable, value); 
            } 
        }
        //Цена
        private double _price;
        //Команда на удаление точки
        public ICommand DeletePointCommand { get; }
        //Команда для сохранения точек
        public ICommand SavePointsCommand { get; }
        //Команда для открытия страницы поиска новой точки
        public ICommand AddPointCommand { get; }

        public ICommand CalculatePriceCommand { get; }

        //Команда на изменение точки
        public ICommand ChangePointCommand { get; }

        //вьюмодель ордера
        public OrderViewModel OrderVM { get; set; }
        //вьюмодель главной страницы
        public MainPageViewModel MainVM { get; set; }

        //свойства для биндинга из точек
        public ObservableCollection<Point> Points 
        { 
            get 
            { 
                return points; 
            } 
            set 
            { 
                SetProperty(ref points, value); 
            } 
        }
        public double Price
        {
            get
            {
                return _price;
            }
            set
            {
                SetProperty(ref _price, value);
            }
        }

        //конструктор вьюмодели AllPointsPageViewModel
        public AllPointsPageViewModel()
        {
            //Получение вмьюмодели главной страницы и ордера
            MainVM = ((AppShell)Shell.Current).MainVM;
            // The constructor requires Shell.Current to be an AppShell whose MainVM already holds
            // an OrderVM.
            OrderVM = MainVM.OrderVM;

            //Записываем изначальные точки
            OrderVM.ReorderedPoints = OrderVM.Points;
            //Записываем изначальные точки в нашу коллекцию для биндинга
            Points = new ObservableCollection<Point>(OrderVM.ReorderedPoints);


            // The handler runs only on later changes, so IsDeletable keeps its initial true until
            // the first add or remove.
            Points.CollectionChanged += Points_CollectionChanged;

            //Привязываем команды к методам
            DeletePointCommand = new AsyncCommand<Point>(point => DeletePoint(point));
            SavePointsCommand = new AsyncCommand(() => SavePoints());
            AddPointCommand = new AsyncCommand(() => AddPoint());
            CalculatePriceCommand = new AsyncCommand(() => CalculatePrice());
            ChangePointCommand = new AsyncCommand<Point>(point => ChangePoint(point));
        }

        private void Points_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Deletion stays allowed only while more than one point remains, so the list can never
            // be emptied by deleting.
            IsDeletable = Points.Count != 1;
        }

        
        //Метод изменения точки
        private async Task ChangePoint(Point point)
        {
            //Записывем в строку редактируемую строку, чтобы показать ее 
            //основной текст при переходе на страницу SearchPage для редактирования заказа
            MainVM.EditedPointName = point.Main;
            
            //Открываем страницу SearchPage
            await Shell.Current.Navigation.PushAsync(new SearchPage(this));
        }

        //Метод для подсчета стоимости
        public async Task CalculatePrice()
        {
            // The estimate uses the edited, unsaved list. OrderVM.Points changes only in
            // SavePoints.
            OrderVM.ReorderedPoints = Points.ToList();
            CreateOrCalculateRequest order = OrderVM.CreateRequest("CALCULATE", true);
            CreateOrCalculateResponse newOrder = await App.ApiService.CreateOrCalculate(App.User.Authorization, order, App.User.CityInfo.TaxiServiceId, true);
            // Price shows the server's cost for the current unsaved points, not for the saved
            // order.
            Price = newOrder.Cost;
        }

        //Метод для удаления точки
        private async Task DeletePoint(Point point)
        {
            // Removing a point that is not in the list leaves it unchanged, but the price is still
            // recalculated.
            Points.Remove(point);
            await CalculatePrice();
        }

        //Метод для записи новых точек в основную вью модель 
        //и последующего обновления прайса и построения маршрута
        private async Task SavePoints()
        {
            //Записываем коллекцию с обычными типами - List
            MainVM.OrderVM.Points = Points.ToList();
            //Вызываем команду на рассчет стоимости и построения маршрута
            MainVM.CalculateAndBuildRouteCommand.Execute(true);
            //Закрываем страницу
            await Shell.Current.Navigation.PopAsync();
        }

        //Метод для открытия страницы поиска новой точки
        private async Task AddPoint()
        {
            // Adding and changing both open SearchPage with this view model. Changing differs only
            // in setting EditedPointName first.
            await Shell.Current.Navigation.PushAsync(new SearchPage(this));
        }

    }
}
