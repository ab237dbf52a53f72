/*
 * Renders a paged, searchable table of media entries held by an injected store. An upload area
 * sits above the table, with pagination below, a scroll-to-top button and a delete confirmation
 * dialog. On initialization the component subscribes to the store's loading and list-changed
 * events. It then either reuses the store's cached list and metadata or asks the store for a page
 * through PrimiListu; the store answers by raising events that copy its list and metadata back
 * here and re-render. Toolbar search, refresh and page selection all funnel into PrimiListu, while
 * row icons navigate to an edit route, open a PDF in a new tab or delete a file after
 * confirmation.
 */
using em.wasm.Models;
using em.wasm.Models.FileUpload;
using em.wasm.Models.Sifrarnici;
using em.wasm.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace em.wasm.Components
{
    [Authorize]
    public class MedijiListComponent : ComponentBase, IDisposable
    {
        /// <summary>
        /// Shared by both avatar variants in the photo column, so rows with a real image and rows
        /// with the placeholder keep the same 55px square.
        /// </summary>
        private const string AvatarStyle = "height:55px; width:55px; background-color: white; border: solid 0px #ccc;";

        /// <summary>
        /// Inline data URI shown in the photo column for any row whose Type does not contain
        /// "image", so those rows need no request for a thumbnail.
        /// </summary>
        private const string NoImagePlaceholder = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAJYAAACWCAYAAAA8AXHiAAAACXBIWXMAAA7EAAAOxAGVKw4bAAAAB3RJTUUH5QYYCQ4BduWM1gAAFBtJREFUeJztnXt0XHWdwD/3zkySmSRtkpm0lbZpXJ4JKinyUhAKHKSsCKhQpXp6drF7DsdVK75g3XPcrl0BweqK0F1x9bBwlhVYXKAsBaFqpVDUShJsWh7Sd6VNmqbNc5LMvb/9Y94z987cedzMb+Lvc06bye/+Xrn3k9/vd7/3EU0IgUJRbvRKd0AxO1FiKVxBiaVwBSWWwhWUWApXUGIpXEGJpXAFJZbCFZRYCldQYilcQYmlcAUllsIVlFgKV1BiKVxBiaVwBSWWwhWUWApXUGIpXEGJpXAFbwXbTrvZfsuWLZx66qnZGxIJhd+bnyiRcl+/bS12G7RoeYGWkSzI9bhAdoloE7t27mTx4sV0dHSg6zPye53ZjRmhkmKl4ff7aZ03r7BCjlwTebLF9rudJVqsDpEpVjw9npC+XQiRmQRoHDhwgLlz57Jr1y46OzvRsjPNCqSaCjWLf3kLzBhFjJgWRTSgsbGRpqYmdu7cyWx9Skoasex2sCPBcqLlKR9rN+fIUR6DU5toaGigubmZHTt2zEq5pBErH7aH1uVRS9h4V4oKmqahaRr19fUEg0F27NiBaZol1CgfVSMWVGYVWvY2Y1JlydXXN6vkqiqxbJFh/VvAdJYqFkB9fT2hYJA//nH2TIuSiiWDKe4Q/8niAsXlCgQChFpD9L722qyQS0KxtIyv5ayz3BRXb+poFf8eIOD309raSm9vb9XLJaFYsx8hRJo4qZ8Dfj+hUIieKpdLQrFExleZKa2PduIEAgFCwRA9PT1VK5c0kXeR4zuA/v5+my12iekZ8h8eLXf03eayDsSKadEUr9dDS0vQvicZo5Xd9kAgOnJ1d3fTtXQpepVF6KURK99ZVXNzczSbbfmclRd/WSdxPNMv6yQ/xS7rxA68k0s0cbFSv1rJVldXl5BraVfXTF1bLAvyiJUHn89XpFTRDMWKlXTG6nqh/bXCvD2ykCrzM8SuoYZCdPf0VJVc1dFL5FtxlTIx5RLJKk9tbS3Blha6e3qqJohaFWLlmeVKK5/n7gYt9+aCESSFspoSU7+mUldXR3Nzc9XIJY1YIse/nIUc1VwqxdWRdX0xalVeqezWXv66OpqbmujpkT8UIY1Y0s11WWRPfqUc29RRy8l6K/6vrq6OxsZGurvlDkXII1ahZpXlJr9Smii+5kyhUtPin1PTM8sGAn4aGuqlDqJWzVnhvn37oh8c70fhMHue+FV6dZZtpGb0+XwseNe7cvfMRqjUbfnyBAIBTNOkp6eHrq4u6e5ErRqxlrQtKSC305HKXqr0MEMsb1rJjHveUw6skwCoVb5co5hV2UAggBCC3t5ezjrrLKnkkmgqtCHvCr5YCjkIVve7pyY4CYqmfrYWxmpNlet7iN5yU1NTI920KJdYBZ0SukvuMEPuJ3RSy6elpdaQsXh3cpZoR0NDAzW+Gl6T6JabqpkKnePwuiA4OK1LXATMLJmSkP10Ti4GBgaYnJzMbskmQGr1vV0bY+PjzJ8/nwULFuTsw0wwy8QqQKoSsxSDEIJLL72MsbGx4s5XheXHBONjYxiSBE9niVhOzwBTi+QfrfI+S2iDVWA0nhQIBPD5fExHIk47mu9jRv/kQBqxSogKFVDWwRRY0Jq+sGkwjs/nw+vzOWzEuVhGJMLU9JTDet1FGrHyDQODg4MMDh7NLlZUWzm2xUIMWIQYsgtmiBXbblUqX015iRVobQ0xt6m50NIzjjxi5SEYbCEYbAGKkSnlsOYdreziVqnbsDzts3qsPnUaTKQ56HFW7jyjlWzIFW6wuQwtYmNB/gjEONqaL+BZvhxeiv9o6VJp2iCsXInn+htgV8q2tKNvNR/meQmIw2lQv30dvr++Cu1njznIXQ0KWSOVWNZaFYf+4nqsRipt2+t4ho7Z9sDKD6chBsu7GbJaKI285SVxURqxyr4/+l6zjHKKzZuz8xYyBRZIWc7UJJGlEKQRq9xoA+/AVtKk0rRBRN/rGRltv7GpuPjRqjCKrUAOC2eRWNnvpYlOhyk5MqdBmwcl0jeXb7RyexqUQ6koVXNWGEc8vwnPfT9CC4cBMK+6FnPN56zHmr7e6FASv+62ebPV7XpRqZ58HM8DD6XX+8WbY0drHP2W29DfeCurdGTVTXDjDQDob72BuPtuPAcORWt+919hfG0DtOc+5Pqf3kD/+m1oHh+RdY8hzkiJnstkSwFUjVgDAwNM/3ozi3/yQFq6vulJRo70s//T1+PxTLJkYoJ6YGLBAvyHD3PokUOceM8QPt8J3t37R8RJCxHGFDUnxti7dy9j5ijzXniWBZuez6p3+HCy3vZYvZkcHRigf+dO6g8doP3eDXimkgFKbc9uzG98mt3r1jI1GU1vGx6hKaWcxzNJ+/c3UB8Oc/iqK+g3+2Cn/a088+fPz/ncoixUjVitrfPQYiOGWLYc47Zb8PR2wz+tZe4bO+jU1sLpY2h+PwA1F30I8fRGFu95hIUrbkF/5SW0kRGMq65G692OPhqmfUk7omMM/f69sXqvxPjkx9Cf34T+8yeZe3APnWeeCYB2x11EhoejnRk6inb3ejxTEVqv+HtCHQKtZzueqSnMzi6M9XegHzgIt36dmqFBTv19N+anYqPanEYAQq2tBDs78bzyEvr+g5idXQS/+DmCAqyCVtU2cMmzxkqckdn9G4eBfqhvxLz2y2hCYL7vNMSSxTA2AscyFtVtS6LbYtOh2LwZ6hvhrPek5dO0CUT/IADGRV9Ba2+HZZci6urS62tpgfb26L9dfXiGhhDnfhDREZtm6xswLr4Y87qr0QSIRYvQzuxI/mgWaNog4of3RX+m1XfGMlZZJNQGiUasnNFHNG08IYCT1bQW+DDivD+jP/QwPPUkYufriPaTEe9fhPagTRmrfqSs0aLfDsLTz0ZluOaWZP5rP455TWo9+dG+vQHP0BCRVTchzqhiiyyQSCycnaOPjaB/Z1ViRNHj98JboJ17PuKxn6M//jjasWMYV18HojFXBywvwaTxL/dFR6tlVyZGq0TXX9iEd8P9iROAXOhbNif6ru8/hBFrP6UrVh+rBmmmwkJ2nnbkCPq+fTmlQgNOD2EG/GhHjkSnwa5P5u5Dvtth3nodffurKaNVEs8rL+H73j2OpIL0Xwj99y+jvS7TTS+lI9eI5YT6Rox1/wMdmRaYGXcRCIRoQevsgK0vY7afnDbCxNGwuvHG5gLzo4+ihcMYq1ZmjFbjiEceiX5ediXGrV8CAdrt6/Bsfdn2R4n843Ow/wG8D/03+lPfxzhjTbzrKT9FdSLNiFXcHhxH+9IX8Fy1HF7W06LfQhCNT11+OQBa63ybRi3WVJm5hIjGmra/imhdgFi5Iq0dSKpoXPjl5F03OTCXXYm40ISVH8Fobo6NWvIcjlKpmhFrYGCMhsYA9fsPcvyx2zn8qY9Tt28P7Xv2YdQF2Du8m/CuwUS86dDBQ5zoG4LGJuq++jXCCxZAX18iJlVnGOzdu5ewNkh7Yz31Q0OMPrOW/smLaNm+jVA4zFTdNLvfepOpyUnaHnyApnCYwa7TGHzhhUS/jNo2zNBIot2jr95Lf/Ml0bjW77YD8ZhVHwBtw8M0Af3+mmTa4oU0vbaD0YfWsv/T1yfqtpIzdxyrtAd0y4lEYiVXzUJkDxyh1jb0m/4W1q4juG0LwW1bkiWXXcqS5e3APPRYHGvhokUsPPOkaIZ4LAqAaKxL93hob29HnL4E7ZKL4aGHaereRlP3tkS93q5zOPnkU9D1QYhF04Ov/IbgK79J5DE7uzDX34He1gb7D7Jg00YWbNqY0fdWgp3RPuhz5mSkCfTVqxFfv42mN/to0NYmIu/F3gwoA1KOvdmzUXTKMi/4IJGvfBEzlPyNNS+5HOPWWzILpNdHjut+moZYuYrIzX+XFrsyll+LceuXHL/2yvzGVzAvujBZ/pLLMc8+y1nZU07DPOfs6BnvU9+P9bS60Sr4HFpaw1u3buXc887Lkb24s6acF5JtrLG7YyG53e5WwEKxX6UXc1RGhoeZmp5i0cKFqckVOd2UaCqEcu2D1DNDsAgj5BiGnEhlme64d/mp9tEKpBOrNNJDDXaZSpeqPLfDzJ5gqBXSiFXMDs18RgZyBDkdCJUr20xINZuo6Bpr54//k8jEBAC79+yhLccbZWxWQ8n/ixAKUqTScry1qAy7yI29nFnnZDiMYRjMnRs98zx95Q34Q8GKrLEqKtbzradw/tHj0W+sMpQ5LTtdWKS503bxfSwu7QSCk3pfJPS+M/+yF+9Wo4XTBz8LeUA0bR3msG23+pO/j6W3XSmki2O5+VucmiLDqOJ225VEKrGUVO62PZNII5aSyt22ZxopxFJSudt2Jai4WEoqd9uuFBUVS0nlbtuVRJpwQxwnO01rmovweuxPrSMGhMOIcNj5QfB60ZvmkH2lMZkipqdhahpzchIyXsnoqB2PB61pbtZrs+3CBGJyEjEyWng7EiCVWI52mtdD45aNeN7XaV/PsSGMP+1h+pcvMvFvP8U8cIjE09A2bfjO6aJ56zPg8djWaw4cxTz0DpG39zL1i18RfuL/MI8eQ1i899OqHe9pJ9P6+81o9QHbNlIZf+xJBlfclLNOWUWr+BorTjl3mtbSjPe8s/Hftobm7l9T99nPgK6XfBD01hDervdS94mPMudH3yPUt43GH9yBPi/kqN+lHPDC9k/l1ZJixCppbTI5iXinP5lD19FamtEaog/Eay3N1N97F2J6mvCDj5B6lTrX7jePDSGGR9LStPoAWkMDmj/26FmohfrPr6b28os5fuNqpnv7CpLXPD6MOH7cNp85cNS2vMxSgQRilTpSGdt7OHHRR5K5fD48Hafh/+rnqV35iei6praG+m/9A1Mbn8M8NpSzvjhj37yT8fv+Iy2vPn8enkUnUbfiWvyrV6G3NAHg7TiN5scf5OgVH8fYk/5IWq52xn54Pye+eUfOvMVKVWm9pJkK4xQ/XcVeJzk9TeS1PkZWr2Hqly8mtuqLF+L90AUF1Jfdtnmkn+k/9DB86z8z+IEPM729J7HNc3I7c9evA6/Xsmwh7RSXVmmV0pFKrFKlSmNqinBsxAFA0/Cd//6yndZH3nyboRv+BvNwf2Jb7fLL8C19bwH9Lq7t7DSRN99MI41YpcR27Moau/dByov6tUbrx+uLPbDGvoOM3nVPsn6/H/+NnyiovtkoFUgiVqkHwq6s1hpMCx+I+GuI8rSTq860NCGYePQJxETysfraK5ZBxl+ad2/0klMqkECscsdmEvl0nbobrkt7we3Utu2l1WmRZh4/gbF7byJdb2lOLOoLaSNfO9lp8koFFT4rdE0qj4fa66+hdlXyUXjz0DtEXv5t8XXapImpaYz+AbxnngGA5vOi1dY6aqPhczcRWHGdbVt/7riAzJv4nUpVadEqHm5IxdkOSk/R5szBt+zCxBZvx+nU3nANvgvPh5qaaKZIhLFv3Y05dKKAdhymmSZMTRdVVg+2oMf+2oYlWnqhahip4kgjVjFSAXje28HcXz1lX3Ekwvg99zPxwMMgSrsgbXkQdT0pcCyTG88RFCKVDLJJIZZTqQraYUJgvLWbsW/dTfhnPwfDKM80m5Gm1fjQW5OP/IuJCcyMC8d25Uf+9d8Z/u699vnMVJ2qRyqQQKxSpTKPHSfy8u/Syka2/Y6pX28l0tuHGBsvoJ3C+6g3N+FtW5RIj+zZ7+iOBABzZBTj0DsO2qkuqUACsTIpdKQydr3BiY/eaFPWrs7yLd79n/oYWuxNyAjB+H89Zpu3uHaqTyqQINyQSinTXyWk8ixeSMOamxPfG+8cIbzxuTK2U7xUlRZNGrEqKVUx7eihFloe/SmeRbF3cEUMRr69HuNIf8ltV7tUIIlYTqUSlnmd1lkmqTSNuuWX0/rbF6i54JzYRsHE/25k7McPlamd6pYKJFhjFSJV8XUWfhBqLng/YmwsLV/dhy+j5uIP4HnX/ORlGyGYeOIZjn12DWJ6WkkVQ7LIuxxSAfg/swL/Z1bkzCNGRxm5616Gb18PhqmkSqHiI1aSykpVSDuRvfsJP/0cI3f+AOPPhykk8GqFG1JVWjRJxCogIm4Kwj97HM9vou9Pj18ALlUq43A/Yxt+Apr9snPi6eeI/Gk3kb37wTDTyjtpxzh2nJEfPYAWi9RP/vYPs1IqqPBrjJ5tPYVzjw6VvMPKPVLNbNvuSHUCWFLB1xhV/Kyw8ge2km3PvpEqTsXFykRJVb52KolUYimpyttOJWWTRiwlVbnbqSxSiKWkKnc7lafiYimpyt2OHEj3GiMlVfnSKklFA6QmMJXyfSWlcq9OZ1KV1kY21lctZ46KinX6hu8yOjkJQHdPL4sWLpTuNw/kGw0yifdvajKM3x8gGGyhCWhcvDBXMVeR5q9/PfvcL1i6dGnlumKzG2SXKpXR0RFqfDW0tS1OTf7L/gMCXq+XhoaGGWzRWqZqEikT0zSITGc/ilYJpBFL00DX3TyXEGlfUv94TqpMsvxlh2Jwd/8VhjRilZdMiWxzKFxCHrEKPtLC8mPZqleUhDxiAfZ/bLDAaspSi6IU5BIrB7t27ap0F6Rg3vz5tLTkeN+DJEgjlsgKJaZzRkfHjPWlWpFppJbnNEJRFmSRS4mlcAUllsIVlFgKV1BizSZkWWAhkVgS7RNFGZBGLGXW7EIesRSzCiWWwhWkibwPD5/g7d1vp0yJ9nOjyNrsbB7NLpe/bO5mhMN89jU76052olW50bFR2tuWOGncdSp5B6liFqOmQoUrKLEUrqDEUriCEkvhCkoshSsosRSuoMRSuIISS+EKSiyFKyixFK6gxFK4ghJL4QpKLIUrKLEUrqDEUriCEkvhCkoshSsosRSuoMRSuML/A8U8WsYazWWdAAAAAElFTkSuQmCC";

        [Inject]
        private IJSRuntime Js { get; set; }

       [Inject]
        private AppNavigation AppNavigation { get; set; }

        [Inject]
        private IMedijStore MedijStore { get; set; }

        /// <summary>
        /// Re-read on every PrimiListu call and copied into the paging parameters, so a changed
        /// value takes effect on the next load.
        /// </summary>
        [Parameter]
        public int PageSize { get; set; } = 25;

        /// <summary>
        /// Holds a data URI built by UcitajSliku from a fixed prefix plus the store's payload;
        /// ObrisiSliku reduces it back to the bare prefix.
        /// </summary>
        public string Base64Slika { get; set; } = "";

        // selection support
        private Guid currentEntityId { get; set; } = Guid.Empty;

        /// <summary>
        /// Paging state kept between loads: PageNumber comes from the pagination control, and
        /// SearchString holds the text of the last request so PrimiListu can tell when the search
        /// has changed.
        /// </summary>
        private PagingParameters _pagingParameters = new PagingParameters();
        /// <summary>
        /// Latest text from the toolbar or OnSearch; PrimiListu compares it with
        /// _pagingParameters.SearchString before copying it across.
        /// </summary>
        private string searchString = string.Empty;

        /// <summary>
        /// Handed to the Pagination component; replaced by the store's metaData at initialization
        /// when the store already holds a list, and on every list-changed event.
        /// </summary>
        public Metadata Metadata { get; set; } = new Metadata();

        // MessageBoxes
        public MudMessageBox deleteMedijMsgBoxRef { get; set; }


        /// <summary>
        /// Raised with the clicked row's Id by KliknutiNaEnitetUlisti before it navigates away.
        /// </summary>
        [Parameter] public EventCallback<Guid> OnItemClick { get; set; }

        /// <summary>
        /// Driven by OnStoreLoadingChange; while true the body shows the spinner instead of the
        /// grid and pagination.
        /// </summary>
        public bool IsLoadingNow { get; set; }

        /// <summary>
        /// Passed straight to the table's MultiSelection attribute; nothing in this code sets it to
        /// true.
        /// </summary>
        private bool multiselect = false;
        /// <summary>
        /// Set when the store call in PrimiListu throws; while true the render tree shows only the
        /// error paragraph with porukaGreske. Each new PrimiListu attempt clears it.
        /// </summary>
        private bool loadFailed;
        private string porukaGreske;

        /// <summary>
        /// Rows bound to the table; starts as an empty list before the first load so the table has
        /// something to render.
        /// </summary>
        private List<MedijResponse> listaEntiteta { get; set; }

        /// <summary>
        /// The render tree is built by hand, so each sequence number identifies a fixed position
        /// for Blazor's diffing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Early return: in the error state nothing else renders, including the message box, so
            // deleteMedijMsgBoxRef is not captured by that render.
            if (loadFailed)
            {
                builder.OpenElement(136, "p");
                builder.AddContent(137, "Žao nam je! Došlo je do greške : ");
                builder.AddContent(138, porukaGreske);
                builder.CloseElement();
                return;
            }

            // Only this part switches between spinner and content; the scroll-to-top button and
            // the message box below are rendered in both branches.
            if (IsLoadingNow)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "Class", "d-flex justify-center py-2 px-1 mt-6");
                builder.AddAttribute(2, "Style", "height:350px;");
                builder.OpenComponent<MudProgressCircular>(3);
                builder.AddAttribute(4, "Class", "align-self-center");
                builder.AddAttribute(5, "Color", Color.Primary);
                builder.AddAttribute(6, "Style", "height:70px;width:70px;");
                builder.AddAttribute(7, "Indeterminate", true);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "Class", "px-4");
                builder.OpenComponent<MudGrid>(10);
                builder.AddAttribute(11, "Spacing", 1);
                // RenderGrid supplies the grid's child content: the upload component first, then
                // the table.
                builder.AddAttribute(12, "ChildContent", (RenderFragment)RenderGrid);
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(107, "div");
                builder.AddAttribute(108, "class", "d-flex flex-wrap mt-4");
                builder.OpenComponent<Pagination>(109);
                builder.AddAttribute(110, "MetaData", Metadata);
                builder.AddAttribute(111, "Spread", 2);
                // Page clicks go to OnSelectedPage, which stores the page number and reloads
                // through PrimiListu.
                builder.AddAttribute(112, "SelectedPage", EventCallback.Factory.Create<int>(this, OnSelectedPage));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenComponent<MudScrollToTop>(113);
            builder.AddAttribute(114, "Class", "mr-8 mb-4");
            builder.AddAttribute(115, "TopOffset", 20);
            builder.AddAttribute(116, "ChildContent", (RenderFragment)(fab =>
            {
                fab.OpenComponent<MudFab>(117);
                fab.AddAttribute(118, "Size", Size.Medium);
                fab.AddAttribute(119, "Variant", Variant.Filled);
                fab.AddAttribute(120, "StartIcon", Icons.Material.Filled.ArrowUpward);
                fab.AddAttribute(121, "Color", Color.Primary);
                fab.CloseComponent();
            }));
            builder.CloseComponent();

            // Confirmation dialog that stays hidden until ObrisiEntitet calls ShowAsync on the
            // captured reference.
            builder.OpenComponent<MudMessageBox>(122);
            builder.AddAttribute(123, "Title", "Pažnja!");
            builder.AddAttribute(124, "CancelText", "Odustani");
            builder.AddAttribute(125, "MessageContent", (RenderFragment)(message =>
            {
                message.AddMarkupContent(126, "Potvrdite ");
                message.AddMarkupContent(127, "<b><i>BRISANJE</i></b>. Akcija brisanja se ne može poništiti.<br><br>");
            }));
            builder.AddAttribute(128, "YesButton", (RenderFragment)(yes =>
            {
                yes.OpenComponent<MudButton>(129);
                yes.AddAttribute(130, "Variant", Variant.Filled);
                yes.AddAttribute(131, "Color", Color.Error);
                yes.AddAttribute(132, "StartIcon", Icons.Material.Filled.DeleteForever);
                yes.AddAttribute(133, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(134, "Obriši")));
                yes.CloseComponent();
            }));
            // Stores the rendered MudMessageBox instance in deleteMedijMsgBoxRef after render;
            // ObrisiEntitet depends on this, so delete works only after a render that included the
            // dialog.
            builder.AddComponentReferenceCapture(135, value => deleteMedijMsgBoxRef = (MudMessageBox)value);
            builder.CloseComponent();
        }

        private void RenderGrid(RenderTreeBuilder grid)
        {
            grid.OpenComponent<MudItem>(13);
            grid.AddAttribute(14, "xs", 12);
            grid.AddAttribute(15, "ChildContent", (RenderFragment)(item =>
            {
                // The upload component is rendered without parameters or callbacks.
                item.OpenComponent<FileUploadComponent>(16);
                item.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(18);
            grid.AddAttribute(19, "xs", 12);
            grid.AddAttribute(20, "ChildContent", (RenderFragment)RenderTable);
            grid.CloseComponent();
        }

        private void RenderTable(RenderTreeBuilder table)
        {
            table.OpenComponent<MudTable<MedijResponse>>(21);
            table.AddAttribute(22, "Class", "ma-0 pa-0");
            // Rows come from the current listaEntiteta, so swapping that list in
            // OnListStateChanges and re-rendering refreshes the table.
            table.AddAttribute(23, "Items", listaEntiteta);
            table.AddAttribute(24, "MultiSelection", multiselect);
            table.AddAttribute(25, "FixedHeader", true);
            table.AddAttribute(26, "Dense", true);
            table.AddAttribute(27, "Hover", true);
            table.AddAttribute(28, "Bordered", false);
            table.AddAttribute(29, "Striped", false);
            table.AddAttribute(30, "Elevation", 0);
            table.AddAttribute(31, "Breakpoint", Breakpoint.None);
            table.AddAttribute(32, "ToolBarContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenComponent<MudItem>(33);
                toolbar.AddAttribute(34, "xs", 12);
                toolbar.AddAttribute(35, "md", 12);
                toolbar.AddAttribute(36, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<ListToolbarComponent>(37);
                    item.AddAttribute(38, "Title", "Zbirka medija");
                    // Refresh and search both route to SearchOrRefreshListAsync with the toolbar's
                    // text, so both store that text and reload through PrimiListu.
                    item.AddAttribute(39, "OnRefreshButtonClickAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                    // Add button navigates to the add/edit route with no id.
                    item.AddAttribute(40, "OnAddButtonClickAsync", EventCallback.Factory.Create(this, DodajEntitet));
                    item.AddAttribute(41, "OnSearchInputAsync", EventCallback.Factory.Create<string>(this, SearchOrRefreshListAsync));
                    item.CloseComponent();
                }));
                toolbar.CloseComponent();
            }));
            table.AddAttribute(42, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudTh>(43);
                header.AddAttribute(44, "ChildContent", (RenderFragment)(th => th.AddContent(45, "Fotka")));
                header.CloseComponent();
                header.OpenComponent<MudTh>(47);
                header.AddAttribute(48, "ChildContent", (RenderFragment)(th => th.AddContent(49, "Ime")));
                header.CloseComponent();
                header.OpenComponent<MudTh>(51);
                header.AddAttribute(52, "ChildContent", (RenderFragment)(th => th.AddContent(53, "Akcije")));
                header.CloseComponent();
            }));
            // For each item the table asks for a fragment, and RenderRow fills in that item's
            // three cells.
            table.AddAttribute(54, "RowTemplate", (RenderFragment<MedijResponse>)(context => row => RenderRow(row, context)));
            table.CloseComponent();
        }

        private void RenderRow(RenderTreeBuilder row, MedijResponse context)
        {
            row.OpenComponent<MudTd>(55);
            row.AddAttribute(56, "DataLabel", "Fotka");
            row.AddAttribute(57, "Style", "width: 1rem;");
            row.AddAttribute(58, "ChildContent", (RenderFragment)(cell =>
            {
                // Case-sensitive substring test on the MIME-like Type: "image/png" shows the
                // item's own Url as the avatar, while "application/pdf" falls through to the
                // placeholder.
                if (context.Type.Contains("image"))
                {
                    cell.OpenComponent<MudAvatar>(59);
                    cell.AddAttribute(60, "ChildContent", (RenderFragment)(avatar => { avatar.OpenComponent<MudImage>(0); avatar.AddAttribute(1, "Src", context.Url); avatar.CloseComponent(); }));
                    cell.AddAttribute(61, "Style", AvatarStyle);
                    cell.AddAttribute(62, "Rounded", true);
                    cell.CloseComponent();
                    // Return so the placeholder avatar below is not rendered as a second avatar in
                    // the same cell.
                    return;
                }
                cell.OpenComponent<MudAvatar>(63);
                cell.AddAttribute(64, "ChildContent", (RenderFragment)(avatar => { avatar.OpenComponent<MudImage>(0); avatar.AddAttribute(1, "Src", NoImagePlaceholder); avatar.CloseComponent(); }));
                cell.AddAttribute(65, "Style", AvatarStyle);
                cell.AddAttribute(66, "Rounded", true);
                cell.CloseComponent();
            }));
            row.CloseComponent();

            row.OpenComponent<MudTd>(68);
            row.AddAttribute(69, "DataLabel", "Ime");
            row.AddAttribute(70, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudText>(71);
                cell.AddAttribute(72, "Class", "d-inline");
                cell.AddAttribute(73, "style", "cursor: pointer;");
                cell.AddAttribute(74, "Typo", Typo.body2);
                cell.AddAttribute(75, "ChildContent", (RenderFragment)(text =>
                {
                    // The name cell stacks MediaName and SecretFileName on two lines, separated by
                    // a markup line break.
                    text.AddContent(76, context.MediaName);
                    text.AddMarkupContent(77, " <br>");
                    text.AddContent(78, context.SecretFileName);
                }));
                cell.CloseComponent();
            }));
            row.CloseComponent();

            row.OpenComponent<MudTd>(80);
            row.AddAttribute(81, "DataLabel", "Akcije");
            row.AddAttribute(82, "Style", "width: 7rem;");
            row.AddAttribute(83, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudIcon>(84);
                cell.AddAttribute(85, "Style", "cursor: pointer;");
                cell.AddAttribute(86, "Size", Size.Small);
                cell.AddAttribute(87, "Color", Color.Primary);
                // The lambda captures this row's context, so each edit icon navigates to the edit
                // route of its own item.
                cell.AddAttribute(88, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IzmjeniEntitet(context)));
                cell.AddAttribute(89, "Icon", Icons.Material.Outlined.Edit);
                cell.AddAttribute(90, "Title", "Izmjena");
                cell.CloseComponent();

                cell.OpenComponent<MudIcon>(92);
                cell.AddAttribute(93, "Style", "cursor: pointer;");
                cell.AddAttribute(94, "Size", Size.Small);
                cell.AddAttribute(95, "Color", Color.Primary);
                // Delete goes through ObrisiEntitet, which asks for confirmation before anything
                // is removed.
                cell.AddAttribute(96, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ObrisiEntitet(context)));
                cell.AddAttribute(97, "Icon", Icons.Material.Outlined.Delete);
                cell.AddAttribute(98, "Title", "Briši");
                cell.CloseComponent();

                // The PDF view icon is added only when Type contains "pdf", e.g.
                // "application/pdf"; other types get just edit and delete.
                if (context.Type.Contains("pdf"))
                {
                    cell.OpenComponent<MudIcon>(99);
                    cell.AddAttribute(100, "Class", "ml-1");
                    cell.AddAttribute(101, "Style", "cursor: pointer;");
                    cell.AddAttribute(102, "Size", Size.Small);
                    cell.AddAttribute(103, "Color", Color.Primary);
                    cell.AddAttribute(104, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PdfNavigationUrl(context.Url)));
                    cell.AddAttribute(105, "Icon", Icons.Material.Outlined.InsertDriveFile);
                    cell.AddAttribute(106, "Title", "Pogledaj PDF");
                    cell.CloseComponent();
                }
            }));
            row.CloseComponent();
        }

        /// <summary>
        /// Subscribing before any load means loading and list-changed events raised during the
        /// first request already reach this component.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            MedijStore.OnStoreLoadingIndicatorChanged += OnStoreLoadingChange;
            MedijStore.OnListStateChanged += OnListStateChanges;

            // A non-empty store list is reused with its metadata, so returning to this view does
            // not trigger a new request; an empty one starts a load from the current paging
            // parameters.
            if (MedijStore.list.Count != 0)
            {
                listaEntiteta = MedijStore.list;
                Metadata = MedijStore.metaData;
            }
            else
            {
                listaEntiteta = new List<MedijResponse>();
                await PrimiListu();
            }

            // Restores the selection from the item currently held as the store's detail, if any.
            if (MedijStore.detail != null)
            {
                currentEntityId = MedijStore.detail.Id;
            }
        }

        /// <summary>
        /// Reacts only to list-load indicator changes, and only when the value actually differs, to
        /// avoid needless re-renders.
        /// </summary>
        private void OnStoreLoadingChange(object? sender, LoadingStoreIndicatorData loadingStoreIndicatorData)
        {
            if (loadingStoreIndicatorData.LoadIndicatorReason == LoadIndicatorReason.List &&
                loadingStoreIndicatorData.IsLoadingInProgress != IsLoadingNow)
            {
                IsLoadingNow = loadingStoreIndicatorData.IsLoadingInProgress;
                // InvokeAsync runs the re-render on the component's dispatcher whatever context
                // raises the event; the returned task is discarded.
                _ = InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Removes both handlers from the store so the store no longer calls into this component
        /// after it is disposed.
        /// </summary>
        public void Dispose()
        {
            MedijStore.OnStoreLoadingIndicatorChanged -= OnStoreLoadingChange;
            MedijStore.OnListStateChanged -= OnListStateChanges;
        }

        /// <summary>
        /// The chosen page is kept only if the search text is unchanged; otherwise PrimiListu
        /// resets it to 1.
        /// </summary>
        private async Task OnSelectedPage(int pageNumber)
        {
            _pagingParameters.PageNumber = pageNumber;
            await PrimiListu();
        }

        /// <summary>
        /// Store-driven update: takes the store's current list and metadata and re-renders
        /// directly.
        /// </summary>
        public void OnListStateChanges()
        {
            listaEntiteta = MedijStore.list;
            Metadata = MedijStore.metaData;
            StateHasChanged();
        }

        private async Task PrimiListu()
        {
            try
            {
                // Worked case: on page 3 with an empty search, typing "abc" makes the two strings
                // differ, so PageNumber becomes 1; refreshing with the same "abc" keeps whatever
                // page is current.
                if (_pagingParameters.SearchString != searchString)
                {
                    _pagingParameters.PageNumber = 1;
                }
                _pagingParameters.SearchString = searchString;
                _pagingParameters.PageSize = PageSize;
                // Cleared before each attempt so a successful retry removes an earlier error
                // message.
                loadFailed = false;
                // Results are not returned here; they arrive through the store's
                // OnListStateChanged event, and the loading indicator through
                // OnStoreLoadingChange.
                await MedijStore.GetPagingList(_pagingParameters);
            }
            catch (Exception e)
            {
                // Any exception switches the view to the error paragraph showing the exception's
                // message.
                loadFailed = true;
                porukaGreske = e.Message;
            }
        }

        private async Task SearchOrRefreshListAsync(string stringKojiSeTrazi)
        {
            // Stores the text before loading so PrimiListu can compare it with the previous
            // request's search.
            searchString = stringKojiSeTrazi;
            await PrimiListu();
        }

        private void DodajEntitet()
        {
            AppNavigation.NavigateTo($"medijiaddedit");
        }

        private void IzmjeniEntitet(MedijResponse MedijResponse)
        {
            // Edit route carries the item's Id as a path segment.
            AppNavigation.NavigateTo($"medijiaddedit/{MedijResponse.Id}");
        }


        private async Task PdfNavigationUrl(string url)
        {
            // Calls the browser's window.open with the URL and "_blank"; a null URL is passed as
            // an empty string.
            await Js.InvokeVoidAsync("open", url ?? "", "_blank");

        }

        private async Task ObrisiEntitet(MedijResponse entitet)
        {
            // Waits for the user's choice in the dialog captured during render.
            bool? result = await deleteMedijMsgBoxRef.ShowAsync();

            // result: null - cancel, true - yes, false - no
            if (result == null)
                return;
            else if (result == true)
            {
                // Identifies the stored object by a fixed bucket name, with the row's
                // SecretFileName as the key.
                var request = new DeleteUploadedFileRequest()
                {
                    BucketName = "em-sp000",
                    Key = entitet.SecretFileName
                };

                // The row is removed from the store only when file deletion reports success; a
                // false result leaves the list unchanged.
                bool isDeleted = await MedijStore.DeleteFilesAsync(request);
                if (isDeleted)
                {
                    await MedijStore.RemoveDetailAsync(entitet);
                }
            }
        }

        private async Task KliknutiNaEnitetUlisti(Guid itemId)
        {
            // The parent callback runs first, then the selection is recorded and the app navigates
            // to the item's detail route.
            await OnItemClick.InvokeAsync(itemId);
            currentEntityId = itemId;
            AppNavigation.NavigateTo($"mediji/{itemId}");
        }

        private async Task KliknutoNaRowUListiAsync(TableRowClickEventArgs<MedijResponse> eArg)
        {
            // Unwraps the clicked row's item and forwards its Id.
            await KliknutiNaEnitetUlisti(eArg.Item.Id);
        }

        private void OnSearch(string text)
        {
            // Only stores the text; the list is not reloaded until PrimiListu runs again.
            searchString = text;
        }

        private void OnUploadButton(IList<FileUploadComponentModel> listaZaUpload)
        {
            foreach (var item in listaZaUpload)
            {
                // Writes each queued file's Name to the console.
                System.Console.WriteLine("Lista za upload FileUploadComponentModel : " + item.Name);
            }
        }


        private async Task UcitajSliku()
        {
            // Prepends a PNG data-URI prefix to the string the store returns for the fixed key
            // argument.
            Base64Slika = "data:image/png;base64," + await MedijStore.GetUploadedFile("aaa");
        }

        private void ObrisiSliku()
        {
            // Resets to the bare prefix with no payload.
            Base64Slika = "data:image/png;base64,";
        }
    }
}
