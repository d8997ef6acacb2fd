using System;

namespace DrasaFen
{
    /// <summary>
    /// Représente la méthode qui traite les événements de mappage de source de données réussi.
    /// </summary>
    /// <param name="sender">Source de l'événement.</param>
    /// <param name="args">Argument d'événement.</param>
    public delegate void DataSourceMappedHandler(Object sender, DataSourceMappedEventArgs args);

    /// <summary>
    /// Représente la méthode qui traite les événements de mappage de source de données échoué.
    /// </summary>
    /// <param name="sender">Source de l'événement.</param>
    /// <param name="args">Argument d'événement.</param>
    public delegate void DataSourceUnMappedHandler(Object sender, DataSourceUnMappedEventArgs args);

    /// <summary>
    /// Représente une valeur d'un élément graphique de FAH.
    /// </summary>
    public interface IWebViewValue
    {
        /// <summary>
        /// Obtient le code du contenu.
        /// </summary>
        String Html { get; }
    }
}
