/*
 * Renders one product's sales prices as a MudBlazor simple table, with one row per price entry,
 * followed by a fixed note that the prices shown are final prices to the customer. BuildRenderTree
 * opens the table and passes PrikaziTabelu as its child content, and PrikaziTabelu reads all four
 * parameters while writing each row. When the variation's unit differs from the base product's
 * unit, or the package quantity is above one, a row also shows a per-unit price: the row's MpcEur
 * divided by KolicinaPakiranja.
 */
using em.wasm.Models.Sifrarnici;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace em.wasm.Components
{
    public class CijeneJednogProizvodaListaComponent : ComponentBase
    {
        /// <summary>
        /// Divisor for the per-unit price line, so it must be non-zero whenever the two units'
        /// Oznaka values differ or the line is otherwise shown.
        /// </summary>
        [Parameter]
        public decimal KolicinaPakiranja { get; set; }

        /// <summary>
        /// Only Oznaka is read from this and from JedinicaMjereOsnovnogProizvodaObject; comparing
        /// the two decides whether the per-unit line appears and how it is worded.
        /// </summary>
        [Parameter]
        public JedinicaMjereResponse JedinicaMjereVarijacijeObject { get; set; } = new JedinicaMjereResponse();

        [Parameter]
        public JedinicaMjereResponse JedinicaMjereOsnovnogProizvodaObject { get; set; } = new JedinicaMjereResponse();

        [Parameter]
        public List<ProdajnaCijenaResponse> ListaProdajnihCijenaJednogProizvoda { get; set; } = new List<ProdajnaCijenaResponse>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSimpleTable>(0);
            builder.AddAttribute(1, "Dense", true);
            builder.AddAttribute(2, "Hover", true);
            builder.AddAttribute(3, "Bordered", false);
            builder.AddAttribute(4, "Striped", true);
            builder.AddAttribute(5, "Elevation", 0);
            // The cast binds the method group as a RenderFragment, so the table renders
            // PrikaziTabelu's thead and tbody inside itself.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)PrikaziTabelu);
            builder.CloseComponent();

            // The note is written after the table whether or not any prices exist.
            builder.AddMarkupContent(7, "<h6 class=\"mt-3 card-subtitle mb-2 text-muted\">Napomena cjenika :</h6>\r\n");
            builder.AddMarkupContent(8, "<ul><li class=\"card-text\">Prikazane cijene su konačne prodajne cijene prema kupcu.</li></ul>");
        }

        private void PrikaziTabelu(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<thead><tr style=\"font-size: 16px;\"><th>Naziv cjenika</th><th>MPC €</th><th>A</th></tr></thead>");
            builder.OpenElement(1, "tbody");
            // With an empty list, the tbody holds only a heading saying there are no price
            // records, instead of rows.
            if (ListaProdajnihCijenaJednogProizvoda.Count != 0)
            {
                foreach (ProdajnaCijenaResponse cijena in ListaProdajnihCijenaJednogProizvoda)
                {
                    // Example: base "kg" and variation "kom" with package 1 gives
                    // istaJedinicaMjere false and prikaziCijenuPoJedinici true. Same unit "kg"
                    // with package 5 gives both true, so " osnovnog proizvoda" is appended.
                    bool istaJedinicaMjere = JedinicaMjereOsnovnogProizvodaObject.Oznaka == JedinicaMjereVarijacijeObject.Oznaka;
                    bool prikaziCijenuPoJedinici = JedinicaMjereOsnovnogProizvodaObject.Oznaka != JedinicaMjereVarijacijeObject.Oznaka || KolicinaPakiranja > 1;

                    // The sequence numbers repeat on every loop pass because they identify the
                    // source position, not the row; the renderer's diffing relies on them staying
                    // constant.
                    builder.OpenElement(2, "tr");
                    builder.AddAttribute(3, "role", "button");

                    //Naziv cjenika
                    builder.OpenElement(4, "td");
                    builder.AddContent(5, cijena.Cjenik.Naziv);
                    builder.CloseElement();

                    //Cijena
                    builder.OpenElement(6, "td");
                    builder.OpenElement(7, "b");
                    // The "0.00" format always shows two decimals, using the current culture's
                    // decimal separator.
                    builder.AddContent(8, cijena.MpcEur.ToString("0.00"));
                    builder.CloseElement();
                    builder.AddMarkupContent(9, "€ za ");
                    builder.AddContent(10, JedinicaMjereVarijacijeObject.Oznaka);
                    if (prikaziCijenuPoJedinici)
                    {
                        builder.OpenElement(11, "p");
                        builder.AddAttribute(12, "style", "font-size: 14px; margin-bottom: 0.1rem;");
                        builder.AddContent(13, "(");
                        // Example: MpcEur 12.50 with KolicinaPakiranja 5 gives 2.50. decimal.Round
                        // defaults to banker's rounding, so 0.125 becomes 0.12.
                        builder.AddContent(14, decimal.Round(cijena.MpcEur / KolicinaPakiranja, 2));
                        builder.AddMarkupContent(15, "€ za 1 ");
                        builder.AddContent(16, JedinicaMjereOsnovnogProizvodaObject.Oznaka);
                        builder.AddContent(17, istaJedinicaMjere ? " osnovnog proizvoda" : "");
                        builder.AddContent(18, ")");
                        builder.CloseElement();
                    }
                    builder.CloseElement();

                    //Akcije
                    builder.OpenElement(19, "td");
                    builder.OpenComponent<MudIcon>(20);
                    builder.AddAttribute(21, "Style", "cursor: pointer;");
                    builder.AddAttribute(22, "Size", Size.Small);
                    builder.AddAttribute(23, "Color", Color.Primary);
                    builder.AddAttribute(24, "Icon", Icons.Material.Filled.Edit);
                    builder.AddAttribute(25, "Title", "Izmjena");
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.CloseElement();
                }
            }
            else
            {
                builder.AddMarkupContent(26, "<h5 class=\"mt-2\">NEMA ZAPISA O CIJENAMA</h5>");
            }
            builder.CloseElement();
        }
    }


}
